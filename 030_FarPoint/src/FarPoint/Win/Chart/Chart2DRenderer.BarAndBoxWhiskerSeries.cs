/*
 * Builds the on-screen geometry of bar series, clustered bar series and clustered box-and-whisker
 * series, and uses it to draw bars, place labels and map a mouse position back to a series, point
 * or statistic. The layout methods turn series values into MarkerElement boxes, LayoutRectangle
 * segments and label elements, sized in slots that are either data points or the entries of
 * context.Scale.Indexes when date values are used. The draw, label and hit-test methods do not
 * cache anything. Each one rebuilds its layout, through CreateBarLayout or LayoutBoxWhiskerSeries,
 * and reads the geometry from it. Horizontal plots reuse the same geometry by swapping the
 * coordinate pairs where they are used. The renderer fields styleProvider, fastRender, lineScale,
 * AntiAlias and TitleBounds are shared by all of these methods.
 */
namespace FarPoint.Win.Chart
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Chart2DRenderer is responsible for rendering Chart2D objects.
    /// </summary>
    public partial class Chart2DRenderer : ChartRenderer
    {
        /// <summary>
        /// Returns a SeriesHitTest for the first visible bar in layout order that contains (x, y),
        /// with marker.Order as the point index, or null when no bar does. The layout comes from
        /// the same CreateBarLayout call that DrawBarSeries and DrawBarLabels make, so the tested
        /// shapes follow the same geometry.
        /// </summary>
        private HitTest HitTestBarSeries(Graphics g, PlotContext context, YPlotArea plotArea, BarSeries series, Series parentSeries, int seriesIndex, float x, float y)
        {
            // A point outside context.PlotBounds can never hit a bar. Returning early also skips the cost
            // of building the layout.
            if (!ChartDrawingHelpers.IsPointInBounds(x, y, context.PlotBounds.X, context.PlotBounds.Y, context.PlotBounds.Right, context.PlotBounds.Bottom))
            {
                return null;
            }

            PointLayoutData layout = CreateBarLayout(g, context, plotArea, series, seriesIndex);
            int count = layout.Count;
            BarShape barShape = series.BarShape;
            // Markers holds null for slots the layout skipped. Those entries and markers with
            // IsVisible false are never reported as hits.
            for (int i = 0; i < count; i++)
            {
                MarkerElement marker = layout.Markers[i];
                if (marker != null && marker.IsVisible)
                {
                    float left = marker.Left;
                    float right = marker.Right;
                    float top = marker.Top;
                    float bottom = marker.Bottom;
                    // Vertical plots pass the marker edges as they are. Horizontal plots pass
                    // Top/Bottom in the x positions, the same swap DrawBarSeries uses when it
                    // fills horizontal bars.
                    if (plotArea.Vertical)
                    {
                        if (ChartDrawingHelpers.HitTestBar(x, y, left, top, right, bottom, barShape))
                        {
                            // The first containing bar wins, so where bars overlap, the one
                            // earlier in Markers is returned.
                            return new SeriesHitTest(plotArea, parentSeries, series, marker.Order);
                        }
                    }
                    else if (ChartDrawingHelpers.HitTestBarShape(x, y, top, left, bottom, right, barShape))
                    {
                        return new SeriesHitTest(plotArea, parentSeries, series, marker.Order);
                    }
                }
            }

            // A point inside PlotBounds that misses every bar also gives null.
            return null;
        }

        /// <summary>
        /// Fills and outlines each visible bar, dims the points that are not selected, and records
        /// the series' error bar elements in errorBarElements. Drawing is clipped to context.PlotBounds,
        /// and the graphics state is restored before returning.
        /// </summary>
        private void DrawBarSeries(Graphics g, PlotContext context, YPlotArea plotArea, BarSeries series, int seriesIndex, ValueHolder state, Dictionary<Series, ErrorBarElement[]> errorBarElements)
        {
            // The layout is built again here rather than passed in, so the drawing follows
            // whatever CreateBarLayout currently returns for these inputs.
            PointLayoutData layout = CreateBarLayout(g, context, plotArea, series, seriesIndex);
            BarShape barShape = series.BarShape;
            // The saved state is restored at the end, so the clip intersection below and any other
            // state changes do not carry over to later drawing on g.
            GraphicsState gState = g.Save();
            g.IntersectClip(context.PlotBounds);
            int count = layout.Count;
            // multiSeries is passed to ResolveBarFill. It is true only when the plot area holds
            // more than one series and VaryColorMultiSeries is off. For example, three series with
            // VaryColorMultiSeries off gives true, and a single series always gives false.
            bool multiSeries = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            // Dimming below only applies when the recorded series group, or the recorded series
            // for funnels, is this first visible series.
            Series firstSeries = GetFirstVisibleSeries(plotArea);
            for (int i = 0; i < count; i++)
            {
                MarkerElement marker = layout.Markers[i];
                if (marker == null || !marker.IsVisible)
                {
                    continue;
                }

                int pointIndex = marker.Order;
                // The border and fill are resolved per point, so each bar can have its own style.
                Line line = styleProvider.ResolveBarBorder(series, seriesIndex, pointIndex);
                Fill fill = styleProvider.ResolveBarFill(series, seriesIndex, pointIndex, multiSeries);
                // Funnel and histogram bars replace the resolved border and fill with the fallback
                // border and the fill-or-default resolution. The multiSeries flag therefore has no
                // effect on them.
                if (series is FunnelSeries || series is HistogramBar)
                {
                    line = styleProvider.ResolveBarBorderFallback(series, seriesIndex, pointIndex);
                    fill = styleProvider.ResolveBarFillOrDefault(series, seriesIndex, pointIndex);
                }

                // state.Value holds a SeriesInfo only in some states. For any other value, every
                // bar keeps its resolved style.
                if (state.Value is SeriesInfo)
                {
                    SeriesInfo seriesInfo = state.Value as SeriesInfo;
                    if (seriesInfo.SeriesGroup is ParetoSeries || seriesInfo.SeriesGroup is HistogramSeries)
                    {
                        // Example, when the group is the first visible series: SeriesInfo records
                        // series A with PointIndex 2. Bar 5 of A is dimmed, bar 2 of A is not, and
                        // every bar of another series B is dimmed. With PointIndex -1, all bars of
                        // A stay undimmed.
                        if ((seriesInfo.Series != series || (seriesInfo.PointIndex != -1 && pointIndex != seriesInfo.PointIndex)) && seriesInfo.SeriesGroup == firstSeries)
                        {
                            line = styleProvider.DimLine(line);
                            fill = styleProvider.DimFill(fill);
                        }
                    }
                    else if (seriesInfo.TargetObject is FunnelSeries && seriesInfo.Series == firstSeries && seriesInfo.PointIndex != -1 && pointIndex != seriesInfo.PointIndex)
                    {
                        // For funnels only a specific point dims the others. When PointIndex is
                        // -1, or the recorded series is not the first visible one, nothing is
                        // dimmed.
                        line = styleProvider.DimLine(line);
                        fill = styleProvider.DimFill(fill);
                    }
                }

                float left = marker.Left;
                float right = marker.Right;
                float top = marker.Top;
                float bottom = marker.Bottom;
                float width = marker.Width;
                float height = marker.Height;
                // Histogram bars take this branch whatever plotArea.Vertical is, always using
                // left/right as the x pair.
                if (series is HistogramBar)
                {
                    float minX = ((left < right) ? left : right);
                    float maxX = ((left > right) ? left : right);
                    // A histogram bar narrower than one pixel is widened to exactly one pixel and
                    // kept inside the clip. Example: left 10.2, right 10.5 and clip right 11 gives
                    // maxX = 11.2, then clamped to 11, so minX = 10.
                    if (maxX - minX < 1f)
                    {
                        minX = Math.Max(g.ClipBounds.Left, minX);
                        maxX = minX + 1f;
                        maxX = Math.Min(maxX, g.ClipBounds.Right);
                        minX = maxX - 1f;
                    }

                    ChartDrawingHelpers.FillBarShape(g, minX, top, maxX, bottom, width, height, barShape, fill);
                    // The Box outline is drawn from the unwidened left/right. Only the fill and
                    // the non-box outlines use minX/maxX.
                    if (barShape == BarShape.Box)
                    {
                        ChartDrawingHelpers.DrawRectEdges(g, left, top, right, bottom, line);
                    }
                    else
                    {
                        ChartDrawingHelpers.DrawBarOutline(g, minX, top, maxX, bottom, width, height, barShape, line);
                    }
                }
                else if (plotArea.Vertical)
                {
                    // In vertical plots Left/Right are the x extent and Top/Bottom the y extent of
                    // the bar.
                    ChartDrawingHelpers.FillBarShape(g, left, top, right, bottom, width, height, barShape, fill);
                    // Only a series that is an IChartDataHost with the Box shape gets plain
                    // rectangle edges. Every other combination draws the shape's own outline.
                    if (series is IChartDataHost && barShape == BarShape.Box)
                    {
                        ChartDrawingHelpers.DrawRectEdges(g, left, top, right, bottom, line);
                    }
                    else
                    {
                        ChartDrawingHelpers.DrawBarOutline(g, left, top, right, bottom, width, height, barShape, line);
                    }
                }
                else
                {
                    // Horizontal bars pass Top/Bottom as the x pair and Left/Right as the y pair,
                    // and use the Body/ShapeOutline variants of the helpers.
                    ChartDrawingHelpers.FillBarShapeBody(g, top, left, bottom, right, width, height, barShape, fill);
                    if (series is IChartDataHost && barShape == BarShape.Box)
                    {
                        ChartDrawingHelpers.DrawRectEdges(g, top, left, bottom, right, line);
                    }
                    else
                    {
                        ChartDrawingHelpers.DrawBarShapeOutline(g, top, left, bottom, right, width, height, barShape, line);
                    }
                }

                // Each bar's fill releases its resources right after use. fastRender is handed to
                // ReleaseResources unchanged.
                fill.ReleaseResources(fastRender);
            }

            // Error bars are recorded once per series. If a later call meets a series already in
            // the dictionary, the first array stays and this layout's error bars are dropped.
            if (!errorBarElements.ContainsKey(series))
            {
                errorBarElements.Add(series, layout.ErrorBars.ToArray());
            }

            // Restoring here undoes the IntersectClip above, so the next series is clipped only by
            // whatever clip was in force before this call.
            g.Restore(gState);
        }

        /// <summary>
        /// Draws the data label of each visible bar, using the label elements that CreateBarLayout
        /// placed in layout.Labels next to layout.Markers. Slots with no label element, no marker,
        /// or an invisible marker are skipped.
        /// </summary>
        private void DrawBarLabels(Graphics g, PlotContext context, YPlotArea plotArea, BarSeries series, int seriesIndex)
        {
            PointLayoutData layout = CreateBarLayout(g, context, plotArea, series, seriesIndex);
            // One renderer serves every label of the series. IsActive follows AntiAlias and
            // FontScale follows lineScale, so labels scale with the renderer's line scale.
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.IsActive = AntiAlias;
            labelRenderer.FontScale = lineScale;
            for (int i = 0; i < layout.Count; i++)
            {
                PaddedTextElement labelElement = layout.Labels[i];
                MarkerElement marker = layout.Markers[i];
                if (labelElement != null && marker != null && marker.IsVisible)
                {
                    // When context.Scale.UseDateValues is set, layout slot i maps to data point Scale.Indexes[i].
                    // Otherwise the slot index is the point index.
                    int pointIndex = ((!context.Scale.UseDateValues) ? i : context.Scale.Indexes[i]);
                    bool isCustomText;
                    // isCustomText comes from GetPlotPointText and is forwarded so the label
                    // renderer can treat custom text differently from generated text.
                    string label = ChartHelpers.GetPlotPointText(plotArea, series, pointIndex, out isCustomText);
                    labelRenderer.DrawSeriesLabel(g, labelElement, label, styleProvider, series, seriesIndex, pointIndex, isCustomText);
                }
            }
        }

        /// <summary>
        /// Builds one SeriesLayoutData per box-and-whisker series in the cluster, in two passes.
        /// The first pass finds the cluster-wide highest upper whisker and lowest lower whisker,
        /// which feed each box's height ratio. The second pass creates, for each slot, the quartile
        /// box, its edges, the median line, whiskers, caps, outlier and inner point markers, mean
        /// marker and labels. It ends with mean-line segments, and a map from every hittable
        /// element to its statistic key in PointIndexes.
        /// </summary>
        private SeriesLayoutCollection LayoutBoxWhiskerSeries(Graphics g, PlotContext context, YPlotArea plotArea, ClusteredBoxWhiskerSeries clusteredSeries, int seriesIndex)
        {
            SeriesLayoutCollection layouts = new SeriesLayoutCollection(clusteredSeries.Series.Count);
            // These start at the opposite extremes. If no slot has valid statistics they keep
            // those values, and no box is then built to use them.
            double maxWhisker = double.MinValue;
            double minWhisker = double.MaxValue;
            float overlap = clusteredSeries.Overlap;
            float gapWidth = clusteredSeries.GapWidth;
            bool mapped = context.Scale.UseDateValues;
            // With date values every series is laid out over the same Indexes.Count slots.
            // Otherwise pointCount is reset to each series' own Count inside the loop.
            int pointCount = (mapped ? context.Scale.Indexes.Count : clusteredSeries.Count);
            int count = clusteredSeries.Series.Count;
            List<BoxWhiskerSeries.BoxStatistics> calculatedValues = new List<BoxWhiskerSeries.BoxStatistics>();
            for (int i = 0; i < count; i++)
            {
                BoxWhiskerSeries boxWhiskerSeries = clusteredSeries.Series[i];
                // CalucualtedValues is indexed by slot. A null entry means that slot has no
                // statistics and contributes nothing.
                calculatedValues = boxWhiskerSeries.CalucualtedValues;
                if (!mapped)
                {
                    pointCount = boxWhiskerSeries.Count;
                }

                for (int j = 0; j < pointCount; j++)
                {
                    if (calculatedValues[j] == null)
                    {
                        continue;
                    }

                    int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[j] : j);
                    // Only slots that map to an existing point (index not -1 and below Count)
                    // count toward the whisker range.
                    if (pointIndex != -1 && pointIndex < boxWhiskerSeries.Count)
                    {
                        maxWhisker = Math.Max(maxWhisker, calculatedValues[j].UpperWhisker);
                        minWhisker = Math.Min(minWhisker, calculatedValues[j].LowerWhisker);
                    }
                }
            }

            // Second pass: the geometry for series k is placed in layouts.Items[k], so the hit
            // test can pair layouts with clusteredSeries.Series by index.
            for (int k = 0; k < count; k++)
            {
                // The mean-line points are collected per series, in slot order, and joined into
                // segments after the slot loop.
                List<PointF> meanPoints = new List<PointF>();
                BoxWhiskerSeries boxWhiskerSeries2 = clusteredSeries.Series[k];
                calculatedValues = boxWhiskerSeries2.CalucualtedValues;
                SeriesLayoutData layout = new SeriesLayoutData(mapped ? context.Scale.Indexes.Count : boxWhiskerSeries2.Count);
                // meanLineValid becomes false as soon as one laid-out slot has a NaN mean. The
                // whole mean line of the series is then dropped.
                bool meanLineValid = true;
                layouts.Items[k] = layout;
                for (int l = 0; l < layout.MarkerCount; l++)
                {
                    int pointIndex = ((!context.Scale.UseDateValues) ? l : context.Scale.Indexes[l]);
                    BoxWhiskerSeries.BoxStatistics statistics = calculatedValues[l];
                    // Unmapped slots, slots beyond the series and slots without statistics are
                    // left empty. Their Markers, PointLists and other arrays stay null.
                    if (pointIndex == -1 || pointIndex >= boxWhiskerSeries2.Count || statistics == null)
                    {
                        continue;
                    }

                    // The category is the slot index even when date values are used. This differs
                    // from LayoutClusteredBarSeries, which can take it from category values.
                    int category = l;
                    // The key map is stored even when the point is skipped by the context.IsSegmentVisible
                    // check below. The slot then has a key map but no elements.
                    Dictionary<ElementKey, int> elementKeys = new Dictionary<ElementKey, int>();
                    layout.PointIndexes[l] = elementKeys;
                    if (!context.IsSegmentVisible(category, statistics.LowerWhisker, category, statistics.UpperWhisker))
                    {
                        continue;
                    }

                    Dictionary<PaddedTextElement, int> labels = new Dictionary<PaddedTextElement, int>();
                    // When TitleBounds is not 1, the font is replaced by a scaled copy. That copy
                    // is disposed at the end of this slot after all labels have been built with
                    // it.
                    Font font = styleProvider.ResolveSeriesLabelFont(boxWhiskerSeries2, k, pointIndex);
                    bool disposeFont = false;
                    if (TitleBounds != 1f)
                    {
                        font = ChartDrawingHelpers.ScaleFont(font, TitleBounds);
                        disposeFont = true;
                    }

                    // Each series gets a sub-slot of the category, 1 / (gapWidth + count·(1 −
                    // overlap) + overlap) units wide. Example: gapWidth 1, overlap 0, two series
                    // gives a denominator of 3. Series 0 spans category − 0.333 to category, and
                    // series 1 spans category to category + 0.333.
                    float left = context.ToValueY(context.ToDisplayX(category - 0.5 + ((0.5 * gapWidth) + (k * (1.0 - overlap))) / (gapWidth + count * (1.0 - overlap) + overlap)));
                    float lowerY = context.ToValueX(context.ToPixels(statistics.LowerQuartile));
                    float right = context.ToValueY(context.ToDisplayX(category - 0.5 + ((0.5 * gapWidth) + (k * (1.0 - overlap)) + 1.0) / (gapWidth + count * (1.0 - overlap) + overlap)));
                    float upperY = context.ToValueX(context.ToPixels(statistics.UpperQuartile));
                    // Equal quartiles that map to the same pixel would give a zero-height box. The
                    // upper edge is pushed one pixel away instead.
                    if (lowerY == upperY)
                    {
                        upperY = lowerY + 1f;
                    }

                    float width = right - left;
                    float widthRatio = 1f;
                    // Example with LowerQuartile 20, UpperQuartile 60 and maxWhisker 100:
                    // heightRatio = (100 − 60) / (100 − 20) = 0.5. Equal quartiles give 1.
                    // Inverted quartiles measure against minWhisker instead.
                    float heightRatio = ((statistics.LowerQuartile == statistics.UpperQuartile) ? 1f : ((float)((statistics.LowerQuartile < statistics.UpperQuartile) ? ((maxWhisker - statistics.UpperQuartile) / (maxWhisker - statistics.LowerQuartile)) : ((minWhisker - statistics.UpperQuartile) / (minWhisker - statistics.LowerQuartile)))));
                    MarkerElement box = new MarkerElement(left, lowerY, right, upperY, widthRatio, heightRatio, pointIndex);
                    // The box is visible only when its horizontal span passes IsSpanVisible. Its
                    // Bounds are clipped to PlotBounds.
                    box.IsVisible = context.IsSpanVisible(left, right);
                    box.Bounds = ChartDrawingHelpers.IntersectRect(context.PlotBounds, left, lowerY, right, upperY);
                    layout.Markers[l] = box;
                    // The box itself maps to the upper-quartile key. The two horizontal edge
                    // segments map to the upper and lower quartile keys, so the hit test can tell
                    // which edge was hit.
                    elementKeys.Add(box, BoxWhiskerSeries.BoxStatistics.UpperQuartileKey);
                    LayoutRectangle upperEdge = new LayoutRectangle(left, upperY, right, upperY);
                    elementKeys.Add(upperEdge, BoxWhiskerSeries.BoxStatistics.UpperQuartileKey);
                    LayoutRectangle lowerEdge = new LayoutRectangle(left, lowerY, right, lowerY);
                    elementKeys.Add(lowerEdge, BoxWhiskerSeries.BoxStatistics.LowerQuartileKey);
                    // LeftPoints and RightPoints hold the upper and lower box edges for this
                    // series type. HitTestBoxWhiskerSeries reads them back from these arrays.
                    layout.LeftPoints[l] = upperEdge;
                    layout.RightPoints[l] = lowerEdge;
                    // The LayoutRectangle segments here are built from two endpoints. The hit test
                    // reads X, Y as the first endpoint and Width, Height as the second.
                    LayoutRectangle medianLine = new LayoutRectangle(left, context.ToValueX(context.ToPixels(statistics.Median)), right, context.ToValueX(context.ToPixels(statistics.Median)));
                    List<LayoutRectangle> lines = new List<LayoutRectangle>();
                    lines.Add(medianLine);
                    elementKeys.Add(medianLine, BoxWhiskerSeries.BoxStatistics.MedianKey);
                    // The whiskers run from the box center between the quartile and the inlier
                    // extreme. They are added to lines but not to elementKeys, so the hit test
                    // finds them only through TopPoints and BottomPoints.
                    LayoutRectangle upperWhiskerLine = new LayoutRectangle(left + width / 2f, context.ToValueX(context.ToPixels(statistics.UpperQuartile)), left + width / 2f, context.ToValueX(context.ToPixels(statistics.MaxInlier)));
                    lines.Add(upperWhiskerLine);
                    layout.TopPoints[l] = upperWhiskerLine;
                    LayoutRectangle lowerWhiskerLine = new LayoutRectangle(left + width / 2f, context.ToValueX(context.ToPixels(statistics.MinInlier)), left + width / 2f, context.ToValueX(context.ToPixels(statistics.LowerQuartile)));
                    lines.Add(lowerWhiskerLine);
                    layout.BottomPoints[l] = lowerWhiskerLine;
                    LayoutRectangle minCap = null;
                    // Caps span the middle third of the box width, and are added only when
                    // context.IsPointVisible accepts the inlier value. Their labels below depend on the cap
                    // being present.
                    if (context.IsPointVisible(category, statistics.MinInlier))
                    {
                        minCap = new LayoutRectangle(left + width / 3f, context.ToValueX(context.ToPixels(statistics.MinInlier)), left + 2f * width / 3f, context.ToValueX(context.ToPixels(statistics.MinInlier)));
                        lines.Add(minCap);
                        elementKeys.Add(minCap, BoxWhiskerSeries.BoxStatistics.MinInlierKey);
                    }

                    LayoutRectangle maxCap = null;
                    if (context.IsPointVisible(category, statistics.MaxInlier))
                    {
                        maxCap = new LayoutRectangle(left + width / 3f, context.ToValueX(context.ToPixels(statistics.MaxInlier)), left + 2f * width / 3f, context.ToValueX(context.ToPixels(statistics.MaxInlier)));
                        lines.Add(maxCap);
                        elementKeys.Add(maxCap, BoxWhiskerSeries.BoxStatistics.MaxInlierKey);
                    }

                    // PointLists[l] is set for every slot that has a box. It holds the median,
                    // both whiskers and whichever caps were made.
                    layout.PointLists[l] = lines;
                    // Bounds is reassigned for every laid-out slot, always to PlotBounds.
                    layout.Bounds = context.PlotBounds;
                    List<IndexedElement> points = new List<IndexedElement>();
                    // Outlier and inner points share the fallback marker size and are centered on
                    // the box's horizontal middle.
                    float markerSize = ChartHelpers.GetFallbackMarkerSize();
                    if (boxWhiskerSeries2.ShowOutlierPoints)
                    {
                        // Each outlier marker maps to its own statistic index in elementKeys.
                        // Outliers whose value fails IsPointVisible get neither a marker nor a
                        // label.
                        foreach (int outlier in statistics.OutlierIndexes)
                        {
                            double value = statistics.GetStatistic(outlier);
                            if (!context.IsPointVisible(category, value))
                            {
                                continue;
                            }

                            float pointLeft = left + width / 2f - markerSize / 2f;
                            float pointTop = context.ToValueX(context.ToPixels(value)) - markerSize / 2f;
                            float pointRight = left + width / 2f + markerSize / 2f;
                            float pointBottom = context.ToValueX(context.ToPixels(value)) + markerSize / 2f;
                            IndexedElement point = new IndexedElement(pointLeft, pointTop, pointRight, pointBottom, pointIndex);
                            points.Add(point);
                            elementKeys.Add(point, outlier);
                            // Without LabelVisible the marker is kept but no label is made. The
                            // same holds for an empty label text.
                            if (!boxWhiskerSeries2.LabelVisible)
                            {
                                continue;
                            }

                            string text = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, outlier, out var _);
                            if (text.Length <= 0)
                            {
                                continue;
                            }

                            // Point labels in vertical plots are anchored to a zero-width span on
                            // the marker's right edge. Horizontal plots pass the margins with
                            // their pairs swapped.
                            if (plotArea.Vertical)
                            {
                                // GetOwner() is the dictionary key, and the value is the statistic
                                // index, the same index used for the marker in elementKeys.
                                labels.Add(new BarLabelElement(g, base.TitleBounds.Size, point.RightMargin, point.TopMargin, point.RightMargin, point.BottomMargin, text, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), outlier);
                            }
                            else
                            {
                                labels.Add(new BarLabelElement(g, base.TitleBounds.Size, point.TopMargin, point.LeftMargin, point.BottomMargin, point.RightMargin, text, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), outlier);
                            }
                        }
                    }

                    if (boxWhiskerSeries2.ShowInnerPoints)
                    {
                        // previousBounds holds the bounds of the last visible inner point, whether
                        // or not that point was added.
                        RectangleF previousBounds = RectangleF.Empty;
                        foreach (int inner in statistics.InnerPointIndexes)
                        {
                            double value = statistics.GetStatistic(inner);
                            if (!context.IsPointVisible(category, value))
                            {
                                continue;
                            }

                            float pointLeft = left + width / 2f - markerSize / 2f;
                            float pointTop = context.ToValueX(context.ToPixels(value)) - markerSize / 2f;
                            float pointRight = left + width / 2f + markerSize / 2f;
                            float pointBottom = context.ToValueX(context.ToPixels(value)) + markerSize / 2f;
                            RectangleF pointBounds = new RectangleF(pointLeft, pointTop, Math.Abs(pointRight - pointLeft), Math.Abs(pointBottom - pointTop));
                            // An inner point that overlaps the one just before it is skipped.
                            // Example: if A, B and C each overlap their neighbour, B is dropped. C
                            // is then compared with B's bounds and is also dropped, even if it
                            // does not overlap A.
                            if (previousBounds.IsEmpty || !pointBounds.IntersectsWith(previousBounds))
                            {
                                IndexedElement point2 = new IndexedElement(pointLeft, pointTop, pointRight, pointBottom, pointIndex);
                                points.Add(point2);
                                elementKeys.Add(point2, inner);
                                if (boxWhiskerSeries2.LabelVisible)
                                {
                                    string text2 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, inner, out var _);
                                    if (text2.Length > 0)
                                    {
                                        if (plotArea.Vertical)
                                        {
                                            labels.Add(new BarLabelElement(g, base.TitleBounds.Size, point2.RightMargin, point2.TopMargin, point2.RightMargin, point2.BottomMargin, text2, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), inner);
                                        }
                                        else
                                        {
                                            labels.Add(new BarLabelElement(g, base.TitleBounds.Size, point2.TopMargin, point2.LeftMargin, point2.BottomMargin, point2.RightMargin, text2, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), inner);
                                        }
                                    }
                                }
                            }

                            previousBounds = pointBounds;
                        }
                    }

                    // Outliers come first in this list, then inner points. The hit test returns
                    // the first one that contains the cursor.
                    layout.IndexLists[l] = points;
                    if (boxWhiskerSeries2.ShowMeanMarkers || boxWhiskerSeries2.ShowMeanLine)
                    {
                        // NaN means are excluded here, and as noted above they also cancel the
                        // series' mean line.
                        meanLineValid &= !double.IsNaN(statistics.Mean);
                        if (!double.IsNaN(statistics.Mean))
                        {
                            // The mean marker is a fixed 9-pixel square, from center − 4.5 to
                            // center + 4.5 on both axes, independent of the fallback marker size.
                            int meanMarkerSize = 9;
                            float meanLeft = left + width / 2f - meanMarkerSize / 2f;
                            float meanTop = context.ToValueX(context.ToPixels(statistics.Mean)) - meanMarkerSize / 2f;
                            float meanRight = left + width / 2f + meanMarkerSize / 2f;
                            float meanBottom = context.ToValueX(context.ToPixels(statistics.Mean)) + meanMarkerSize / 2f;
                            if (boxWhiskerSeries2.ShowMeanLine)
                            {
                                // Mean-line points are collected even when context.IsPointVisible rejects the
                                // mean, so the line can run to values the marker check would skip.
                                meanPoints.Add(new PointF(left + width / 2f, context.ToValueX(context.ToPixels(statistics.Mean))));
                            }

                            // Only a visible mean gets a marker, stored in Indexes[l] under
                            // MeanKey.
                            if (boxWhiskerSeries2.ShowMeanMarkers && context.IsPointVisible(category, statistics.Mean))
                            {
                                IndexedElement meanMarker = new IndexedElement(meanLeft, meanTop, meanRight, meanBottom, pointIndex);
                                layout.Indexes[l] = meanMarker;
                                elementKeys.Add(meanMarker, BoxWhiskerSeries.BoxStatistics.MeanKey);
                                if (boxWhiskerSeries2.LabelVisible)
                                {
                                    string text3 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.MeanKey, out var _);
                                    if (text3.Length > 0)
                                    {
                                        if (plotArea.Vertical)
                                        {
                                            labels.Add(new BarLabelElement(g, base.TitleBounds.Size, meanMarker.RightMargin, meanMarker.TopMargin, meanMarker.RightMargin, meanMarker.BottomMargin, text3, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.MeanKey);
                                        }
                                        else
                                        {
                                            labels.Add(new BarLabelElement(g, base.TitleBounds.Size, meanMarker.TopMargin, meanMarker.LeftMargin, meanMarker.BottomMargin, meanMarker.RightMargin, text3, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.MeanKey);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The labels for the quartiles, median and inlier caps are built here. Each is
                    // keyed by its statistic key in the slot's labels map.
                    if (boxWhiskerSeries2.LabelVisible)
                    {
                        if (plotArea.Vertical)
                        {
                            string text4 = string.Empty;
                            // In vertical plots each quartile and median label is added only when
                            // context.IsPointVisible accepts its value. The horizontal branch below adds them
                            // without that check.
                            if (context.IsPointVisible(category, statistics.LowerQuartile))
                            {
                                text4 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.LowerQuartileKey, out var _);
                                if (text4.Length > 0)
                                {
                                    // The lower-quartile label spans the box's Top edge and the
                                    // upper-quartile label its Bottom edge, matching the order in
                                    // which the box was built from lowerY and upperY.
                                    labels.Add(new BarLabelElement(g, base.TitleBounds.Size, box.Left, box.Top, box.Right, box.Top, text4, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.LowerQuartileKey);
                                }
                            }

                            if (context.IsPointVisible(category, statistics.UpperQuartile))
                            {
                                text4 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.UpperQuartileKey, out var _);
                                if (text4.Length > 0)
                                {
                                    labels.Add(new BarLabelElement(g, base.TitleBounds.Size, box.Left, box.Bottom, box.Right, box.Bottom, text4, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.UpperQuartileKey);
                                }
                            }

                            if (context.IsPointVisible(category, statistics.Median))
                            {
                                text4 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.MedianKey, out var _);
                                if (text4.Length > 0)
                                {
                                    // The median label receives the two endpoints of the median
                                    // segment as its four coordinates.
                                    labels.Add(new BarLabelElement(g, base.TitleBounds.Size, medianLine.X, medianLine.Y, medianLine.Width, medianLine.Height, text4, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.MedianKey);
                                }
                            }

                            // Cap labels exist only when the cap was created, so they inherit the
                            // IsPointVisible check made for the cap.
                            if (minCap != null)
                            {
                                text4 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.MinInlierKey, out var _);
                                if (text4.Length > 0)
                                {
                                    labels.Add(new BarLabelElement(g, base.TitleBounds.Size, minCap.X, minCap.Y, minCap.Width, minCap.Height, text4, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.MinInlierKey);
                                }
                            }

                            if (maxCap != null)
                            {
                                text4 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.MaxInlierKey, out var _);
                                if (text4.Length > 0)
                                {
                                    labels.Add(new BarLabelElement(g, base.TitleBounds.Size, maxCap.X, maxCap.Y, maxCap.Width, maxCap.Height, text4, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.MaxInlierKey);
                                }
                            }
                        }
                        else
                        {
                            // Horizontal plots pass each anchor with its x and y values swapped,
                            // mirroring the vertical calls above.
                            string text5 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.LowerQuartileKey, out var _);
                            if (text5.Length > 0)
                            {
                                labels.Add(new BarLabelElement(g, base.TitleBounds.Size, box.Top, box.Left, box.Top, box.Right, text5, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.LowerQuartileKey);
                            }

                            text5 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.UpperQuartileKey, out var _);
                            if (text5.Length > 0)
                            {
                                labels.Add(new BarLabelElement(g, base.TitleBounds.Size, box.Bottom, box.Left, box.Bottom, box.Right, text5, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.UpperQuartileKey);
                            }

                            text5 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.MedianKey, out var _);
                            if (text5.Length > 0)
                            {
                                labels.Add(new BarLabelElement(g, base.TitleBounds.Size, medianLine.Y, medianLine.X, medianLine.Height, medianLine.Width, text5, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.MedianKey);
                            }

                            if (minCap != null)
                            {
                                text5 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.MinInlierKey, out var _);
                                if (text5.Length > 0)
                                {
                                    labels.Add(new BarLabelElement(g, base.TitleBounds.Size, minCap.Y, minCap.X, minCap.Height, minCap.Width, text5, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.MinInlierKey);
                                }
                            }

                            if (maxCap != null)
                            {
                                text5 = ChartHelpers.GetPlotPointTextAt(plotArea, boxWhiskerSeries2, pointIndex, BoxWhiskerSeries.BoxStatistics.MaxInlierKey, out var _);
                                if (text5.Length > 0)
                                {
                                    labels.Add(new BarLabelElement(g, base.TitleBounds.Size, maxCap.Y, maxCap.X, maxCap.Height, maxCap.Width, text5, font, boxWhiskerSeries2.LabelTextDirection, boxWhiskerSeries2.LabelRotationAngle, l).GetOwner(), BoxWhiskerSeries.BoxStatistics.MaxInlierKey);
                                }
                            }
                        }
                    }

                    // Only the scaled copy is disposed. The font resolved from styleProvider is
                    // left alone.
                    if (disposeFont)
                    {
                        font.Dispose();
                    }

                    // ElementIndexes[l] is set even when empty, for every slot that has a box.
                    layout.ElementIndexes[l] = labels;
                }

                int meanCount = meanPoints.Count;
                // A mean line needs at least two points and no NaN mean anywhere in the series.
                // Otherwise Points stays empty for this layout.
                if (!meanLineValid || meanCount <= 1)
                {
                    continue;
                }

                // Segment n joins the nth and (n+1)th collected mean points. Slots that
                // contributed no point are bridged directly, so n counts segments, not slots.
                for (int n = 0; n < meanCount - 1; n++)
                {
                    PointF pointF = meanPoints[n];
                    PointF pointF2 = meanPoints[n + 1];
                    LayoutRectangle meanSegment = new LayoutRectangle(pointF.X, pointF.Y, pointF2.X, pointF2.Y);
                    layout.Points[n] = meanSegment;
                }
            }

            return layouts;
        }

        /// <summary>
        /// Rebuilds the box-and-whisker layout and returns the first element under (x, y). The
        /// statistic-specific hits (points, median, caps, mean marker, box edges) return a
        /// SeriesElementHitTest with the key stored in PointIndexes. Mean-line segments, the box
        /// interior and whiskers return a SeriesHitTest with point index -1. When nothing is hit
        /// the result is null.
        /// </summary>
        private HitTest HitTestBoxWhiskerSeries(Graphics g, PlotContext context, YPlotArea plotArea, ClusteredBoxWhiskerSeries clusteredSeries, int seriesIndex, float x, float y)
        {
            SeriesLayoutCollection layouts = LayoutBoxWhiskerSeries(g, context, plotArea, clusteredSeries, seriesIndex);
            // Series are tested from the last in the cluster to the first, so where two series'
            // elements overlap, the higher index wins.
            for (int index = clusteredSeries.Series.Count - 1; index >= 0; index--)
            {
                BoxWhiskerSeries boxWhiskerSeries = clusteredSeries.Series[index];
                SeriesLayoutData layout = layouts.Items[index];
                if (!GetSeriesVisible(boxWhiskerSeries))
                {
                    continue;
                }

                // Mean-line segments are tested before any per-slot element. Horizontal plots swap
                // each endpoint's coordinates, as the box hit tests do.
                foreach (LayoutRectangle segment in layout.Points)
                {
                    if (segment != null)
                    {
                        float x1 = segment.X;
                        float y1 = segment.Y;
                        float x2 = segment.Width;
                        float y2 = segment.Height;
                        if (plotArea.Vertical)
                        {
                            if (ChartDrawingHelpers.IsPointNearSegment(x, y, x1, y1, x2, y2))
                            {
                                return new SeriesHitTest(plotArea, clusteredSeries, boxWhiskerSeries, -1);
                            }
                        }
                        else if (ChartDrawingHelpers.IsPointNearSegment(x, y, y1, x1, y2, x2))
                        {
                            return new SeriesHitTest(plotArea, clusteredSeries, boxWhiskerSeries, -1);
                        }
                    }
                }

                int count = layout.MarkerCount;
                for (int i = 0; i < count; i++)
                {
                    MarkerElement box = layout.Markers[i];
                    // Any slot with a box also had its IndexLists, PointLists, LeftPoints,
                    // RightPoints, TopPoints, BottomPoints and key map set during layout. The
                    // loops below rely on that.
                    if (box == null)
                    {
                        continue;
                    }

                    int pointIndex = box.Order;
                    if (layout.IndexLists != null)
                    {
                        // Outlier and inner point markers are tested as plain rectangles, in the
                        // orientation the layout produced.
                        foreach (IndexedElement point in layout.IndexLists[i])
                        {
                            if (point != null)
                            {
                                float left = point.LeftMargin;
                                float top = point.TopMargin;
                                float right = point.RightMargin;
                                float bottom = point.BottomMargin;
                                if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                                {
                                    return new SeriesElementHitTest(plotArea, clusteredSeries, boxWhiskerSeries, pointIndex, layout.PointIndexes[i][point]);
                                }
                            }
                        }
                    }

                    if (layout.PointLists[i] != null)
                    {
                        foreach (LayoutRectangle line in layout.PointLists[i])
                        {
                            if (line == null)
                            {
                                continue;
                            }

                            float x1 = line.X;
                            float y1 = line.Y;
                            float x2 = line.Width;
                            float y2 = line.Height;
                            Dictionary<ElementKey, int> elementKeys = layout.PointIndexes[i];
                            // The whiskers in this list have no entry in the key map and are
                            // skipped here. Only the median and caps can hit at this stage.
                            if (!elementKeys.ContainsKey(line))
                            {
                                continue;
                            }

                            if (plotArea.Vertical)
                            {
                                if (!ChartDrawingHelpers.IsPointNearSegment(x, y, x1, y1, x2, y2))
                                {
                                    continue;
                                }

                                return new SeriesElementHitTest(plotArea, clusteredSeries, boxWhiskerSeries, pointIndex, layout.PointIndexes[i][line]);
                            }

                            if (ChartDrawingHelpers.IsPointNearSegment(x, y, y1, x1, y2, x2))
                            {
                                return new SeriesElementHitTest(plotArea, clusteredSeries, boxWhiskerSeries, pointIndex, layout.PointIndexes[i][line]);
                            }
                        }
                    }

                    // The mean marker is tested only while ShowMeanMarkers is on. A null entry
                    // means no visible mean marker was laid out.
                    if (boxWhiskerSeries.ShowMeanMarkers)
                    {
                        IndexedElement meanMarker = layout.Indexes[i];
                        if (meanMarker != null)
                        {
                            float left = meanMarker.LeftMargin;
                            float top = meanMarker.TopMargin;
                            float right = meanMarker.RightMargin;
                            float bottom = meanMarker.BottomMargin;
                            if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                            {
                                return new SeriesElementHitTest(plotArea, clusteredSeries, boxWhiskerSeries, pointIndex, layout.PointIndexes[i][meanMarker]);
                            }
                        }
                    }

                    // Inside the box rectangle, a hit near the upper or lower edge reports that
                    // quartile. Any other point in the box reports the whole series with -1.
                    if (box != null && box.IsVisible)
                    {
                        LayoutRectangle upperEdge = layout.LeftPoints[i];
                        LayoutRectangle lowerEdge = layout.RightPoints[i];
                        BarShape boxShape = BarShape.Box;
                        float left = box.Left;
                        float right = box.Right;
                        float top = box.Top;
                        float bottom = box.Bottom;
                        if (plotArea.Vertical)
                        {
                            if (ChartDrawingHelpers.HitTestBar(x, y, left, top, right, bottom, boxShape))
                            {
                                if (ChartDrawingHelpers.IsPointNearSegment(x, y, upperEdge.X, upperEdge.Y, upperEdge.Width, upperEdge.Height))
                                {
                                    return new SeriesElementHitTest(plotArea, clusteredSeries, boxWhiskerSeries, pointIndex, layout.PointIndexes[i][upperEdge]);
                                }

                                if (ChartDrawingHelpers.IsPointNearSegment(x, y, lowerEdge.X, lowerEdge.Y, lowerEdge.Width, lowerEdge.Height))
                                {
                                    return new SeriesElementHitTest(plotArea, clusteredSeries, boxWhiskerSeries, pointIndex, layout.PointIndexes[i][lowerEdge]);
                                }

                                return new SeriesHitTest(plotArea, clusteredSeries, boxWhiskerSeries, -1);
                            }
                        }
                        else if (ChartDrawingHelpers.HitTestBarShape(x, y, top, left, bottom, right, boxShape))
                        {
                            if (ChartDrawingHelpers.IsPointNearSegment(x, y, upperEdge.Y, upperEdge.X, upperEdge.Height, upperEdge.Width))
                            {
                                return new SeriesElementHitTest(plotArea, clusteredSeries, boxWhiskerSeries, pointIndex, layout.PointIndexes[i][upperEdge]);
                            }

                            if (ChartDrawingHelpers.IsPointNearSegment(x, y, lowerEdge.Y, lowerEdge.X, lowerEdge.Height, lowerEdge.Width))
                            {
                                return new SeriesElementHitTest(plotArea, clusteredSeries, boxWhiskerSeries, pointIndex, layout.PointIndexes[i][lowerEdge]);
                            }

                            return new SeriesHitTest(plotArea, clusteredSeries, boxWhiskerSeries, -1);
                        }
                    }

                    // Whiskers are tested last and report the whole series, not a statistic.
                    LayoutRectangle upperWhisker = layout.TopPoints[i];
                    if (upperWhisker != null)
                    {
                        float x1 = upperWhisker.X;
                        float y1 = upperWhisker.Y;
                        float x2 = upperWhisker.Width;
                        float y2 = upperWhisker.Height;
                        if (plotArea.Vertical)
                        {
                            if (ChartDrawingHelpers.IsPointNearSegment(x, y, x1, y1, x2, y2))
                            {
                                return new SeriesHitTest(plotArea, clusteredSeries, boxWhiskerSeries, -1);
                            }
                        }
                        else if (ChartDrawingHelpers.IsPointNearSegment(x, y, y1, x1, y2, x2))
                        {
                            return new SeriesHitTest(plotArea, clusteredSeries, boxWhiskerSeries, -1);
                        }
                    }

                    LayoutRectangle lowerWhisker = layout.BottomPoints[i];
                    if (lowerWhisker != null)
                    {
                        float x1 = lowerWhisker.X;
                        float y1 = lowerWhisker.Y;
                        float x2 = lowerWhisker.Width;
                        float y2 = lowerWhisker.Height;
                        if (plotArea.Vertical)
                        {
                            if (ChartDrawingHelpers.IsPointNearSegment(x, y, x1, y1, x2, y2))
                            {
                                return new SeriesHitTest(plotArea, clusteredSeries, boxWhiskerSeries, -1);
                            }
                        }
                        else if (ChartDrawingHelpers.IsPointNearSegment(x, y, y1, x1, y2, x2))
                        {
                            return new SeriesHitTest(plotArea, clusteredSeries, boxWhiskerSeries, -1);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one PointLayoutData per bar series in the cluster. A first pass finds the
        /// cluster-wide minimum and maximum of finite values. The second pass places each bar
        /// between the origin and its value within its series' sub-slot of the category. It also
        /// adds labels and, when error bars are active, one error bar per placed marker, computed
        /// from running sums of the series' finite values.
        /// </summary>
        private PointLayoutCollection LayoutClusteredBarSeries(Graphics g, PlotContext context, YPlotArea plotArea, ClusteredBarSeries clusteredSeries, int seriesIndex)
        {
            PointLayoutCollection layouts = new PointLayoutCollection(clusteredSeries.Series.Count);
            // AutoOrigin takes the origin from context.AxisRange.Position. Otherwise the series' Origin is
            // used.
            double origin = (clusteredSeries.AutoOrigin ? context.AxisRange.Position : clusteredSeries.Origin);
            // The cluster-wide extremes are used only by the partial pyramid and cone height
            // ratio. Non-finite values are ignored.
            double maxValue = double.MinValue;
            double minValue = double.MaxValue;
            float overlap = clusteredSeries.Overlap;
            float gapWidth = clusteredSeries.GapWidth;
            bool mapped = context.Scale.UseDateValues;
            int pointCount = (mapped ? context.Scale.Indexes.Count : clusteredSeries.Count);
            int count = clusteredSeries.Series.Count;
            // As in the box-whisker layout, date values make every series share Indexes.Count
            // slots. Otherwise each series uses its own Count.
            for (int i = 0; i < count; i++)
            {
                BarSeries barSeries = clusteredSeries.Series[i];
                if (!mapped)
                {
                    pointCount = barSeries.Count;
                }

                for (int j = 0; j < pointCount; j++)
                {
                    int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[j] : j);
                    if (pointIndex == -1 || pointIndex >= barSeries.Count)
                    {
                        continue;
                    }

                    double value = barSeries.Values[pointIndex];
                    if (ChartHelpers.IsFiniteValue(value))
                    {
                        maxValue = Math.Max(maxValue, value);
                        minValue = Math.Min(minValue, value);
                    }
                }
            }

            for (int k = 0; k < count; k++)
            {
                BarSeries barSeries2 = clusteredSeries.Series[k];
                // Category values are fetched only when date values are in use. In that mode they
                // can place a bar in a category other than its slot.
                List<double> categoryValues = (mapped ? new List<double>() : null);
                if (mapped)
                {
                    ChartHelpers.GetCategoryValues(out categoryValues, barSeries2);
                }

                PointLayoutData layout = new PointLayoutData(mapped ? context.Scale.Indexes.Count : barSeries2.Count);
                // startIndex shifts the slot index into a category when no usable category value
                // exists for a point.
                int startIndex = ChartHelpers.GetSeriesStartIndex(context.Scale, barSeries2);
                BarShape barShape = barSeries2.BarShape;
                // Only partial pyramids and cones get a nonzero height ratio. Every other shape
                // gets 0.
                bool partialShape = barShape == BarShape.PartialPyramid || barShape == BarShape.PartialCone;
                layouts.Items[k] = layout;
                // sum, sumOfSquares and validCount feed ErrorBarElement.Create for this series.
                double sum = 0.0;
                double sumOfSquares = 0.0;
                int validCount = 0;
                for (int l = 0; l < layout.Count; l++)
                {
                    int pointIndex = (context.Scale.UseDateValues ? context.Scale.Indexes[l] : l);
                    if (pointIndex == -1 || pointIndex >= barSeries2.Count)
                    {
                        continue;
                    }

                    double value = barSeries2.Values[pointIndex];
                    if (!ChartHelpers.IsFiniteValue(value))
                    {
                        continue;
                    }

                    // The running sums include every finite value, even points that the visibility
                    // check below leaves without a marker.
                    validCount++;
                    sum += value;
                    sumOfSquares += value * value;
                    int category = l;
                    if (mapped)
                    {
                        if (categoryValues != null && categoryValues.Count > pointIndex && !double.IsNaN(categoryValues[pointIndex]))
                        {
                            // Example: a category value of 3.7 puts the bar in category 3. A NaN
                            // or missing value falls back to slot + startIndex, and unmapped slots
                            // use the slot index.
                            category = (int)Math.Floor(categoryValues[pointIndex]);
                        }
                        else
                        {
                            category += startIndex;
                        }
                    }

                    // A bar whose span from origin to value is not visible gets no marker. It
                    // therefore also gets no label and no error bar.
                    if (!context.IsSegmentVisible(category, origin, category, value))
                    {
                        continue;
                    }

                    // The sub-slot arithmetic matches LayoutBoxWhiskerSeries. Example: gapWidth 1,
                    // overlap 0, two series puts series 0 at category − 0.333 to category.
                    float left = context.ToValueY(context.ToDisplayX(category - 0.5 + ((0.5 * gapWidth) + (k * (1.0 - overlap))) / (gapWidth + count * (1.0 - overlap) + overlap)));
                    float originY = context.ToValueX(context.ToPixels(origin));
                    float right = context.ToValueY(context.ToDisplayX(category - 0.5 + ((0.5 * gapWidth) + (k * (1.0 - overlap)) + 1.0) / (gapWidth + count * (1.0 - overlap) + overlap)));
                    float valueY = context.ToValueX(context.ToPixels(value));
                    float widthRatio = 1f;
                    // Example with origin 0 and maxValue 100: a value of 40 gives (100 − 40) /
                    // (100 − 0) = 0.6. Below the origin minValue is used, so with minValue −50 a
                    // value of −20 gives −30 / −50 = 0.6.
                    float heightRatio = ((!partialShape) ? 0f : ((float)((!(origin <= value)) ? ((minValue - value) / (minValue - origin)) : ((maxValue - value) / (maxValue - origin)))));
                    // Markers run from the origin position to the value position, so for negative
                    // values Bottom lies on the origin side.
                    MarkerElement marker = (layout.Markers[l] = new MarkerElement(left, originY, right, valueY, widthRatio, heightRatio, pointIndex));
                    marker.Bounds = ChartDrawingHelpers.IntersectRect(context.PlotBounds, left, originY, right, valueY);
                    // The visibility check depends only on the horizontal span. Bounds are clipped
                    // to PlotBounds for later use.
                    marker.IsVisible = context.IsSpanVisible(left, right);
                    if (!barSeries2.LabelVisible)
                    {
                        continue;
                    }

                    string text = ChartHelpers.GetPlotPointText(plotArea, barSeries2, pointIndex, out var _);
                    if (text.Length <= 0)
                    {
                        continue;
                    }

                    Font font = styleProvider.ResolveSeriesLabelFont(barSeries2, k, pointIndex);
                    bool disposeFont = false;
                    if (TitleBounds != 1f)
                    {
                        font = ChartDrawingHelpers.ScaleFont(font, TitleBounds);
                        disposeFont = true;
                    }

                    // Vertical plots use a TopLabelElement over the bar's own coordinates.
                    // Horizontal plots use an EndLabelElement with the coordinate pairs swapped.
                    if (plotArea.Vertical)
                    {
                        layout.Labels[l] = new TopLabelElement(g, base.TitleBounds.Size, left, originY, right, valueY, text, font, barSeries2.LabelTextDirection, barSeries2.LabelRotationAngle, l).GetOwner();
                    }
                    else
                    {
                        layout.Labels[l] = new EndLabelElement(g, base.TitleBounds.Size, originY, left, valueY, right, text, font, barSeries2.LabelTextDirection, barSeries2.LabelRotationAngle, l).GetOwner();
                    }

                    // A scaled font is disposed after its label has been built. The resolved font
                    // is not disposed.
                    if (disposeFont)
                    {
                        font.Dispose();
                    }
                }

                int markerCount = layout.Count;
                // Only the ErrorBars entry at index -1 of ActiveErrorBars is used. No error bars
                // are built when it is absent.
                ErrorBars errorBars = ((barSeries2.ActiveErrorBars != null) ? barSeries2.ActiveErrorBars[-1] : null);
                // FixedValue and Percentage error bars are built for any number of points. Other
                // value types need at least two finite values in the series.
                if (errorBars == null || (validCount < 2 && errorBars.ValueType != ErrorBarValueType.FixedValue && errorBars.ValueType != ErrorBarValueType.Percentage))
                {
                    continue;
                }

                for (int m = 0; m < markerCount; m++)
                {
                    MarkerElement marker2 = layout.Markers[m];
                    if (marker2 != null)
                    {
                        // Each error bar sits at the horizontal center of its marker and uses the
                        // value of the marker's point together with the series-wide sums.
                        layout.ErrorBars.Add(ErrorBarElement.Create(context, barSeries2, errorBars, barSeries2.Values[marker2.Order], sum, sumOfSquares, validCount, (marker2.Left + marker2.Right) / 2f, ErrorBarDirection.Y, 1.0));
                    }
                }
            }

            return layouts;
        }
    }
}
