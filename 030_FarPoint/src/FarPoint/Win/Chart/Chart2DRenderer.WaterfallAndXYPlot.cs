/*
 * Lays out, hit-tests and paints high-low area, box-whisker and waterfall series in a 2D plot, and
 * also draws and hit-tests a whole XY plot area and computes the value range of an XY axis. Each
 * series kind has a builder (BuildHighLowPoints, BuildWaterfallData, CreateBoxWhiskerLayout) that
 * turns data values into pixel geometry stored in per-slot arrays. The draw, label and hit-test
 * methods each call that builder themselves and then read the same slots back. Drawing methods
 * save the Graphics state, clip to the plot bounds, and restore the state at the end. XY plots
 * build a panel grid indexed by X axis and Y axis, draw walls, rulers, series, error bars, labels
 * and axis labels in that order, and hit-test series in the reverse of the order they are drawn,
 * before testing the axes.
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
        /// Builds per-slot geometry for a high-low area series. Slot ix holds a quad joining the
        /// previous point's high/low to this point's high/low, an optional label and an optional
        /// drop line. Slots are indexed by loop position, not by point index, so readers must map a
        /// slot back through Scale.Indexes when dates are used. Slot 0 never receives a quad
        /// because a quad needs a previous point.
        /// </summary>
        private StackedBoxLayoutData BuildHighLowPoints(Graphics gr, PlotContext area2d, YPlotArea pa, HighLowAreaSeries series, int seriesIndex)
        {
            // In mapped (date) mode the loop walks Scale.Indexes, where each entry is a series
            // point index or -1 for a category with no point. Otherwise it walks the series points
            // directly.
            bool mapped = area2d.Scale.UseDateValues;
            int count = mapped ? area2d.Scale.Indexes.Count : series.Count;
            // Tracks the category position of the last processed point. It is read only in mapped
            // mode, where consecutive points can sit at non-adjacent positions.
            int previousPosition = 0;
            StackedBoxLayoutData result = new StackedBoxLayoutData(count);
            // Offset added to a point's slot position in mapped mode when the point has no usable
            // category value.
            int startIndex = ChartHelpers.GetSeriesStartIndex(area2d.Scale, series);
            // Start at 0 but are never read for the first slot, because the quad test below
            // requires ix > 0.
            double previousHigh = 0.0;
            double previousLow = 0.0;
            List<double> categoryValues = mapped ? new List<double>() : null;
            if (mapped)
            {
                ChartHelpers.GetCategoryValues(out categoryValues, series);
            }
            for (int ix = 0; ix < count; ix++)
            {
                // A -1 entry, or an index past the end of the series, skips the slot entirely and
                // leaves the previous values untouched. The next quad therefore joins back to the
                // last point that was processed.
                int pointIndex = area2d.Scale.UseDateValues ? area2d.Scale.Indexes[ix] : ix;
                if (pointIndex != -1 && pointIndex < series.Count)
                {
                    double high = series.HighValues[pointIndex];
                    double low = series.LowValues[pointIndex];
                    int position = ix;

                    if (mapped)
                    {
                        // A finite category value places the point at its floored position, for
                        // example 3.7 maps to position 3. Without one, the point falls back to ix
                        // + startIndex.
                        if (categoryValues != null && categoryValues.Count > pointIndex && !double.IsNaN(categoryValues[pointIndex]))
                        {
                            position = (int)System.Math.Floor(categoryValues[pointIndex]);
                        }
                        else
                        {
                            position += startIndex;
                        }

                    }

                    // Non-finite highs or lows produce no geometry for this slot, but they still
                    // become the previous values below. The next slot's finiteness check on them
                    // then fails, which leaves a gap in the area.
                    if (ChartHelpers.IsFiniteValue(high) && ChartHelpers.IsFiniteValue(low))
                    {
                        // The visibility test uses the bounding box of the four values over
                        // positions position-1 to position. For example, prevLow 2, low 5,
                        // prevHigh 8 and high 6 test the value range 2..8.
                        if (ix > 0 && ChartHelpers.IsFiniteValue(previousHigh) && ChartHelpers.IsFiniteValue(previousLow) && area2d.IsSegmentVisible(position - 1, System.Math.Min(previousLow, System.Math.Min(low, System.Math.Min(previousHigh, high))), position, System.Math.Max(previousLow, System.Math.Max(low, System.Math.Max(previousHigh, high)))))
                        {
                            // In mapped mode the left edge comes from the previous point's real
                            // position, because positions can jump. Otherwise the previous point
                            // is assumed to sit at position-1.
                            float x1 = mapped ? area2d.ToValueY(area2d.ToDisplayX(previousPosition)) : area2d.ToValueY(area2d.ToDisplayX(position - 1));
                            float previousHighY = area2d.ToValueX(area2d.ToPixels(previousHigh));
                            float previousLowY = area2d.ToValueX(area2d.ToPixels(previousLow));
                            float x2 = area2d.ToValueY(area2d.ToDisplayX(position));
                            float highY = area2d.ToValueX(area2d.ToPixels(high));
                            float lowY = area2d.ToValueX(area2d.ToPixels(low));
                            // The six coordinates and the point index are read back by
                            // HitTestHighLow and DrawHighLow as Order, SecondValue … SixthValue,
                            // so their order here must match those readers.
                            result.Boxes[ix] = new AxisLayout(x1, previousHighY, previousLowY, x2, highY, lowY, pointIndex);
                        }
                        // The label sits at the midpoint of high and low. It is created only when
                        // that midpoint and the whole high-low span are visible.
                        if (series.LabelVisible && area2d.IsPointVisible(position, (low + high) / 2.0) && area2d.IsSegmentVisible(position, low, position, high))
                        {
                            float labelX = area2d.ToValueY(area2d.ToDisplayX(position));
                            float labelY = area2d.ToValueX(area2d.ToPixels((high + low) / 2.0));
                            string text = ChartHelpers.GetPlotPointText(pa, series, pointIndex, out _);
                            // An empty label text produces no label element for this slot.
                            if (text.Length > 0)
                            {
                                System.Drawing.Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, pointIndex);
                                // When TitleBounds is not 1, the font is replaced by a scaled
                                // copy. Only that copy is disposed below; the font returned by the
                                // style provider is left alone.
                                bool scaled = false;
                                if (this.TitleBounds != 1f)
                                {
                                    font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
                                    scaled = true;
                                }
                                // In non-vertical plots the x and y label coordinates are passed
                                // swapped, so the same element type serves both orientations.
                                if (pa.Vertical)
                                {
                                    result.PaddedTexts[ix] = new FixedTextElement(gr, base.TitleBounds.Size, labelX, labelY, text, font, series.LabelTextDirection, series.LabelRotationAngle, ix).GetOwner();
                                }
                                else
                                {
                                    result.PaddedTexts[ix] = new FixedTextElement(gr, base.TitleBounds.Size, labelY, labelX, text, font, series.LabelTextDirection, series.LabelRotationAngle, ix).GetOwner();
                                }
                                if (scaled)
                                {
                                    font.Dispose();
                                }
                            }
                        }
                        // The drop line runs from high to low at the point's own position and is
                        // stored as x, highY, lowY.
                        if (series.DropLinesVisible && area2d.IsSegmentVisible(position, low, position, high))
                        {
                            float dropX = area2d.ToValueY(area2d.ToDisplayX(position));
                            float dropHighY = area2d.ToValueX(area2d.ToPixels(high));
                            float dropLowY = area2d.ToValueX(area2d.ToPixels(low));
                            result.Points[ix] = new ValueTriple(dropX, dropHighY, dropLowY);
                        }
                    }
                    // These updates happen even for non-finite values, so a non-finite point
                    // breaks the area on both of its sides.
                    previousHigh = high;
                    previousLow = low;
                    previousPosition = position;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a series hit carrying the point index of the first quad that contains the
        /// position, or null. Positions outside the plot bounds are rejected before the layout is
        /// rebuilt. Labels and drop lines are not hit-tested here.
        /// </summary>
        HitTest HitTestHighLow(Graphics gr, PlotContext area2d, YPlotArea pa, HighLowAreaSeries series, int seriesIndex, float posx, float posy)
        {
            if (!ChartDrawingHelpers.IsPointInBounds(posx, posy, area2d.PlotBounds.X, area2d.PlotBounds.Y, area2d.PlotBounds.Right, area2d.PlotBounds.Bottom))
            {
                return null;
            }
            StackedBoxLayoutData layout = this.BuildHighLowPoints(gr, area2d, pa, series, seriesIndex);
            int count = layout.Count;
            // Starts at 1 because slot 0 never holds a quad.
            for (int i = 1; i < count; i++)
            {
                AxisLayout box = layout.Boxes[i];
                if (box != null)
                {
                    float x1 = box.Order;
                    float previousHighY = box.SecondValue;
                    float previousLowY = box.ThirdValue;
                    float x2 = box.FourthValue;
                    float highY = box.FifthValue;
                    float lowY = box.SixthValue;
                    // Vertical plots test the quad directly. Horizontal plots use the mirrored
                    // test with each coordinate pair swapped, matching how DrawHighLow paints
                    // them.
                    if (pa.Vertical)
                    {
                        if (ChartDrawingHelpers.IsPointInQuad(posx, posy, x1, previousLowY, previousHighY, x2, lowY, highY))
                        {
                            return new SeriesHitTest(pa, null, series, ((OrderedItem)box).Order);
                        }
                    }
                    else if (ChartDrawingHelpers.IsPointInQuadMirror(posx, posy, previousLowY, previousHighY, x1, lowY, highY, x2))
                    {
                        return new SeriesHitTest(pa, null, series, ((OrderedItem)box).Order);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Paints every high-low quad and then every drop line on top, all clipped to the plot
        /// bounds. Restoring the saved state at the end also undoes the clip and the smoothing-mode
        /// changes made inside the loop.
        /// </summary>
        void DrawHighLow(Graphics gr, PlotContext area2d, YPlotArea pa, HighLowAreaSeries series, int seriesIndex)
        {
            StackedBoxLayoutData layout = BuildHighLowPoints(gr, area2d, pa, series, seriesIndex);
            // The overall bounds of the layout, in the plot's orientation, are passed to every
            // fill call.
            RectangleF bounds = layout.GetBounds(pa.Vertical);
            GraphicsState gState = gr.Save();
            gr.IntersectClip(area2d.PlotBounds);
            for (int i = 1; i < layout.Count; i++)
            {
                AxisLayout box = layout.Boxes[i];
                if (box != null)
                {
                    float x1 = box.Order;
                    float previousHighY = box.SecondValue;
                    float previousLowY = box.ThirdValue;
                    float x2 = box.FourthValue;
                    float highY = box.FifthValue;
                    float lowY = box.SixthValue;
                    int pointIndex = ((OrderedItem)box).Order;
                    bool isFirst = pointIndex == 1;
                    bool isLast = pointIndex == series.Count - 1;
                    // Border and fill are resolved per point, so individual quads can be styled
                    // differently.
                    Line line = this.styleProvider.ResolveHighLowAreaBorder(series, seriesIndex, pointIndex);
                    Fill fill = this.styleProvider.ResolveHighLowAreaFill(series, seriesIndex, pointIndex);
                    if (pa.Vertical)
                    {
                        // Each quad is filled with smoothing off and its edges are then stroked
                        // with antialiasing. The mode is switched for every quad.
                        gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                        ChartDrawingHelpers.FillBoxLeftShape(gr, x1, x2, previousHighY, highY, previousLowY, lowY, isFirst, isLast, fill, bounds);
                        gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        ChartDrawingHelpers.DrawBoxLeftEdges(gr, x1, x2, previousHighY, highY, previousLowY, lowY, isFirst, isLast, line);
                    }
                    else
                    {
                        gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                        ChartDrawingHelpers.FillBoxRightShape(gr, previousHighY, highY, previousLowY, lowY, x1, x2, isFirst, isLast, fill, bounds);
                        gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        ChartDrawingHelpers.DrawBoxRightEdges(gr, previousHighY, highY, previousLowY, lowY, x1, x2, isFirst, isLast, line);
                    }
                }
            }
            // Drop lines are drawn after all quads so they are not covered by later fills. Slot 0
            // is included here because drop lines, unlike quads, can exist there.
            if (series.DropLinesVisible)
            {
                Line dropLine = this.styleProvider.ResolveHighLowAreaDropLine(series);
                for (int i = 0; i < layout.Count; i++)
                {
                    ValueTriple drop = layout.Points[i];
                    if (drop != null)
                    {
                        float x = drop.First;
                        float highY = drop.Second;
                        float lowY = drop.Third;
                        // Horizontal plots swap the coordinates, so the drop line runs
                        // horizontally at the point's position.
                        if (pa.Vertical)
                        {
                            ChartDrawingHelpers.DrawClippedLine(gr, x, lowY, x, highY, dropLine);
                        }
                        else
                        {
                            ChartDrawingHelpers.DrawClippedLine(gr, lowY, x, highY, x, dropLine);
                        }
                    }
                }
            }
            gr.Restore(gState);
        }

        /// <summary>
        /// Draws the per-element labels of a box-whisker layout. Each slot holds a dictionary from
        /// a positioned text element to a sub-item index, and that index selects which value's text
        /// GetPlotPointTextAt returns for the point.
        /// </summary>
        void DrawBoxWhiskerOutliers(Graphics gr, PlotContext area2d, YPlotArea pa, BoxWhiskerSeries series, int seriesIndex)
        {
            SeriesLayoutData box = this.CreateBoxWhiskerLayout(gr, area2d, pa, series, seriesIndex);
            SeriesLabelRenderer cache = new SeriesLabelRenderer(false);
            for (int i = 0; i < box.MarkerCount; i++)
            {
                Dictionary<PaddedTextElement, int> dictionary = box.ElementIndexes[i];
                if (dictionary != null)
                {
                    foreach (KeyValuePair<PaddedTextElement, int> keyValuePair in dictionary)
                    {
                        // Slot i is mapped back to the series point index through Scale.Indexes
                        // when date values are used.
                        int pointIndex = area2d.Scale.UseDateValues ? area2d.Scale.Indexes[i] : i;
                        bool isCustom;
                        string text = ChartHelpers.GetPlotPointTextAt(pa, series, pointIndex, keyValuePair.Value, out isCustom);
                        cache.DrawSeriesLabel(gr, keyValuePair.Key, text, this.styleProvider, series, seriesIndex, pointIndex, isCustom);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the high-low layout and draws each label element it holds. The text is fetched
        /// again here because the layout keeps only the positioned element, not the string.
        /// </summary>
        void DrawHighLowLabels(Graphics gr, PlotContext area2d, YPlotArea pa, HighLowAreaSeries series, int seriesIndex)
        {
            StackedBoxLayoutData hilo = BuildHighLowPoints(gr, area2d, pa, series, seriesIndex);
            SeriesLabelRenderer cache = new SeriesLabelRenderer(false);

            // Label drawing follows the renderer's antialias setting and its line scale.
            cache.IsActive = this.AntiAlias;

            cache.FontScale = this.lineScale;

            for (int i = 0; i < hilo.Count; i++)
            {
                PaddedTextElement label = hilo.PaddedTexts[i];
                if (label != null)
                {
                    // Converts the layout slot back to the series point index before the text and
                    // style lookups.
                    int index = area2d.Scale.UseDateValues ? area2d.Scale.Indexes[i] : i;
                    bool isCustom;
                    string text = ChartHelpers.GetPlotPointText(pa, series, index, out isCustom);
                    cache.DrawSeriesLabel(gr, label, text, this.styleProvider, series, seriesIndex, index, isCustom);
                }
            }
        }

        /// <summary>
        /// Returns the most specific box-whisker hit at the position, or null. Series-level
        /// segments in layout.Points are tested first and report point -1. Then, for each marker,
        /// the code tests its element regions, whisker segments and mean marker, and finally the
        /// box body and its two side lines. Element hits carry the sub-element index that the
        /// builder registered in PointIndexes.
        /// </summary>
        HitTest HitTestBoxWhisker(Graphics gr, PlotContext area2d, YPlotArea pa, BoxWhiskerSeries series, int seriesIndex, float posx, float posy)
        {
            if (!ChartDrawingHelpers.IsPointInBounds(posx, posy, area2d.PlotBounds.X, area2d.PlotBounds.Y, area2d.PlotBounds.Right, area2d.PlotBounds.Bottom))
            {
                return null;
            }
            SeriesLayoutData layout = this.CreateBoxWhiskerLayout(gr, area2d, pa, series, seriesIndex);
            int count = layout.MarkerCount;
            foreach (LayoutRectangle segment in layout.Points)
            {
                if (segment != null)
                {
                    float x1 = segment.X;
                    float y1 = segment.Y;
                    float x2 = segment.Width;
                    float y2 = segment.Height;
                    // Horizontal plots swap x and y for each segment end, because the layout
                    // stores coordinates in vertical form.
                    if (pa.Vertical)
                    {
                        if (ChartDrawingHelpers.IsPointNearSegment(posx, posy, x1, y1, x2, y2))
                        {
                            return new SeriesHitTest(pa, null, series, -1);
                        }
                    }
                    else if (ChartDrawingHelpers.IsPointNearSegment(posx, posy, y1, x1, y2, x2))
                    {
                        return new SeriesHitTest(pa, null, series, -1);
                    }
                }
            }
            for (int k = 0; k < count; k++)
            {
                MarkerElement marker = layout.Markers[k];
                // The point index comes from the marker, so a missing marker yields -1, although
                // hits are only returned when a marker exists.
                int pointIndex = marker != null ? marker.Order : -1;
                if (marker != null)
                {
                    if (layout.IndexLists != null)
                    {
                        foreach (IndexedElement element in layout.IndexLists[k])
                        {
                            if (element != null)
                            {
                                float left = element.LeftMargin;
                                float top = element.TopMargin;
                                float right = element.RightMargin;
                                float bottom = element.BottomMargin;
                                if (ChartDrawingHelpers.IsPointInRegion(posx, posy, left, top, right, bottom))
                                {
                                    return new SeriesElementHitTest(pa, null, series, pointIndex, layout.PointIndexes[k][element]);
                                }
                            }
                        }
                    }
                    if (layout.PointLists[k] != null)
                    {
                        foreach (LayoutRectangle whisker in layout.PointLists[k])
                        {
                            if (whisker != null)
                            {
                                float x1 = whisker.X;
                                float y1 = whisker.Y;
                                float x2 = whisker.Width;
                                float y2 = whisker.Height;
                                Dictionary<ElementKey, int> indexes = layout.PointIndexes[k];
                                // Only whiskers registered in this slot's index map are tested, so
                                // the lookups below always find their key.
                                if (indexes.ContainsKey(whisker))
                                {
                                    if (pa.Vertical)
                                    {
                                        if (!ChartDrawingHelpers.IsPointNearSegment(posx, posy, x1, y1, x2, y2))
                                        {
                                            // A miss moves on to the next whisker instead of
                                            // falling through to the horizontal test below.
                                            continue;
                                        }

                                        return new SeriesElementHitTest(pa, null, series, pointIndex, layout.PointIndexes[k][whisker]);
                                    }
                                    if (ChartDrawingHelpers.IsPointNearSegment(posx, posy, y1, x1, y2, x2))
                                    {
                                        return new SeriesElementHitTest(pa, null, series, pointIndex, layout.PointIndexes[k][whisker]);
                                    }
                                }
                            }
                        }
                    }
                    // Mean markers are tested only when the series shows them. The lookup expects
                    // the builder to have registered the marker in PointIndexes[k].
                    if (series.ShowMeanMarkers)
                    {
                        IndexedElement meanMarker = layout.Indexes[k];
                        if (meanMarker != null)
                        {
                            float left = meanMarker.LeftMargin;
                            float top = meanMarker.TopMargin;
                            float right = meanMarker.RightMargin;
                            float bottom = meanMarker.BottomMargin;
                            if (ChartDrawingHelpers.IsPointInRegion(posx, posy, left, top, right, bottom))
                            {
                                return new SeriesElementHitTest(pa, null, series, pointIndex, layout.PointIndexes[k][meanMarker]);
                            }
                        }
                    }
                }
                // The box body is tested apart from the element checks above and requires a
                // visible marker. A body hit is refined to the left or right side line when the
                // position is near one of them. Otherwise it falls back to a series-level hit with
                // point -1.
                if (marker != null && marker.IsVisible)
                {
                    LayoutRectangle leftLine = layout.LeftPoints[k];
                    LayoutRectangle rightLine = layout.RightPoints[k];
                    // The shape is fixed to a plain box for the bar hit test.
                    BarShape barBoxShape = BarShape.Box;
                    float left = marker.Left;
                    float right = marker.Right;
                    float top = marker.Top;
                    float bottom = marker.Bottom;
                    if (pa.Vertical)
                    {
                        if (ChartDrawingHelpers.HitTestBar(posx, posy, left, top, right, bottom, barBoxShape))
                        {
                            if (ChartDrawingHelpers.IsPointNearSegment(posx, posy, leftLine.X, leftLine.Y, leftLine.Width, leftLine.Height))
                            {
                                return new SeriesElementHitTest(pa, null, series, pointIndex, layout.PointIndexes[k][leftLine]);
                            }
                            if (ChartDrawingHelpers.IsPointNearSegment(posx, posy, rightLine.X, rightLine.Y, rightLine.Width, rightLine.Height))
                            {
                                return new SeriesElementHitTest(pa, null, series, pointIndex, layout.PointIndexes[k][rightLine]);
                            }
                            return new SeriesHitTest(pa, null, series, -1);
                        }
                    }
                    else if (ChartDrawingHelpers.HitTestBarShape(posx, posy, top, left, bottom, right, barBoxShape))
                    {
                        if (ChartDrawingHelpers.IsPointNearSegment(posx, posy, leftLine.Y, leftLine.X, leftLine.Height, leftLine.Width))
                        {
                            return new SeriesElementHitTest(pa, null, series, pointIndex, layout.PointIndexes[k][leftLine]);
                        }
                        if (ChartDrawingHelpers.IsPointNearSegment(posx, posy, rightLine.Y, rightLine.X, rightLine.Height, rightLine.Width))
                        {
                            return new SeriesElementHitTest(pa, null, series, pointIndex, layout.PointIndexes[k][rightLine]);
                        }
                        return new SeriesHitTest(pa, null, series, -1);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a hit on a waterfall connector or bar, or null. Connectors are tested first and
        /// report point -1 with the connector slot as the element index. Bars report the point
        /// index stored on their marker.
        /// </summary>
        HitTest HitTestWaterfall(Graphics gr, PlotContext area2d, YPlotArea pa, WaterfallSeries series, int seriesIndex, float posx, float posy)
        {
            if (!ChartDrawingHelpers.IsPointInBounds(posx, posy, area2d.PlotBounds.X, area2d.PlotBounds.Y, area2d.PlotBounds.Right, area2d.PlotBounds.Bottom))
            {
                return null;
            }
            StackedLayoutData layout = this.BuildWaterfallData(gr, area2d, pa, series, seriesIndex);
            // The cast selects the base class's Count, the number of layout slots. On the derived
            // type, layout.Count is the array of connector segments.
            int count = ((PointLayoutData)layout).Count;

            if (series.ShowConnectorLine && layout.Count != null)
            {
                int j, len;
                for (j = 0, len = layout.Count.Length; j < len; j++)
                {
                    SelectableMarker connector = layout.Count[j];
                    if (connector != null && ChartDrawingHelpers.IsPointNearSegment(posx, posy, connector.LeftMargin, connector.TopMargin, connector.RightMargin, connector.BottomMargin))
                    {
                        return new SeriesElementHitTest(pa, null, series, -1, j);
                    }
                }
            }
            BarShape boxShape = BarShape.Box;
            // Invisible bars are skipped, so they cannot be hit even though their markers exist.
            for (int k = 0; k < count; k++)
            {
                MarkerElement marker = layout.Markers[k];
                if (marker != null && marker.IsVisible)
                {
                    float left = marker.Left;
                    float right = marker.Right;
                    float top = marker.Top;
                    float bottom = marker.Bottom;
                    if (pa.Vertical)
                    {
                        if (ChartDrawingHelpers.HitTestBar(posx, posy, left, top, right, bottom, boxShape))
                        {
                            return new SeriesHitTest(pa, null, series, marker.Order);
                        }
                    }
                    else if (ChartDrawingHelpers.HitTestBarShape(posx, posy, top, left, bottom, right, boxShape))
                    {
                        return new SeriesHitTest(pa, null, series, marker.Order);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Paints waterfall bars and then their connectors, clipped to the plot bounds. When
        /// hit.Value anchors a single point of a waterfall series, every other bar is dimmed and so
        /// are the connectors. An anchor with point index -1 marks the whole series as highlighted
        /// and leaves everything undimmed.
        /// </summary>
        void DrawWaterfall(Graphics gr, PlotContext area2d, YPlotArea pa, WaterfallSeries series, int seriesIndex, ValueHolder hit)
        {
            bool isHighlightAll = false;
            bool isSeriesAnchored = false;
            StackedLayoutData data = this.BuildWaterfallData(gr, area2d, pa, series, seriesIndex);
            BarShape boxShape = BarShape.Box;
            GraphicsState gState = gr.Save();
            gr.IntersectClip(area2d.PlotBounds);
            int count = ((PointLayoutData)data).Count;
            // Dimming applies only when the anchored series is the first visible series of this
            // plot area.
            Series hitSeries = this.GetFirstVisibleSeries(pa);
            for (int i = 0; i < count; i++)
            {
                MarkerElement marker = data.Markers[i];
                if (marker != null && marker.IsVisible)
                {
                    // The trend picks the style: total points get 0, non-negative values 1 and
                    // negative values -1. For example, a value of -3 gives -1, while a total point
                    // gives 0 whatever its value.
                    int trend = series.IsTotal(i) ? 0 : series.Values[marker.Order] >= 0.0 ? 1 : -1;
                    Line line = this.styleProvider.ResolveWaterfallBorderByTrend(series, trend, i, true);
                    Fill fill = this.styleProvider.ResolveWaterfallFill(series, trend, i);
                    // The as-cast yields null for any non-SeriesInfo value, and the type check
                    // below guards its use.
                    var anchorHelper = hit.Value as SeriesInfo;
                    if (hit.Value is SeriesInfo)
                    {
                        if ((anchorHelper.TargetObject as WaterfallSeries) != null)
                        {
                            // Here i is the layout slot and is compared directly with the anchor's
                            // point index.
                            if (anchorHelper.PointIndex != -1 && i != anchorHelper.PointIndex && anchorHelper.Series == hitSeries)
                            {
                                fill = this.styleProvider.DimFill(fill);
                                line = this.styleProvider.DimLine(line);
                                isSeriesAnchored = true;
                            }
                            else if (anchorHelper.PointIndex == -1)
                            {
                                isHighlightAll = true;
                            }
                        }
                    }

                    float left = marker.Left;
                    float right = marker.Right;
                    float top = marker.Top;
                    float bottom = marker.Bottom;
                    float width = marker.Width;
                    float height = marker.Height;
                    if (pa.Vertical)
                    {
                        ChartDrawingHelpers.FillBarShape(gr, left, top, right, bottom, width, height, boxShape, fill);
                        // With the shape fixed to Box, every bar takes this branch. The continue
                        // skips the general outline call, which only other shapes would reach.
                        if (boxShape == BarShape.Box)
                        {
                            ChartDrawingHelpers.DrawRectEdges(gr, left, top, right, bottom, line);
                            continue;
                        }
                        ChartDrawingHelpers.DrawBarOutline(gr, left, top, right, bottom, width, height, boxShape, line);
                    }
                    else
                    {
                        // Horizontal plots pass the marker's top/left and bottom/right pairs
                        // swapped into the body and edge helpers.
                        ChartDrawingHelpers.FillBarShapeBody(gr, top, left, bottom, right, width, height, boxShape, fill);
                        if (boxShape == BarShape.Box)
                        {
                            ChartDrawingHelpers.DrawRectEdges(gr, top, left, bottom, right, line);
                            continue;
                        }
                        ChartDrawingHelpers.DrawBarShapeOutline(gr, top, left, bottom, right, width, height, boxShape, line);
                    }
                }
            }
            if (series.ShowConnectorLine && data.Count != null)
            {
                // The connector style is resolved as a rising-trend border with no point index and
                // then passed through ToGrayscaleLine with the fastRender flag.
                Line connectorLine = this.styleProvider.ResolveWaterfallBorder(series, 1, -1, false);
                connectorLine = ChartDrawingHelpers.ToGrayscaleLine(connectorLine, this.fastRender);
                // Connectors dim only when some bar was dimmed for a single anchored point and no
                // highlight-all anchor was seen. The non-short-circuit & evaluates both flags but
                // gives the same result as &&.
                if (!isHighlightAll & isSeriesAnchored)
                {
                    connectorLine = this.styleProvider.DimLine(connectorLine);
                }
                for (int k = 0; k < data.Count.Length; k++)
                {
                    SelectableMarker connector = data.Count[k];
                    if (connector != null)
                    {
                        ChartDrawingHelpers.DrawClippedLine(gr, connector.LeftMargin, connector.TopMargin, connector.RightMargin, connector.BottomMargin, connectorLine);
                    }
                }
            }
            gr.Restore(gState);
        }

        /// <summary>
        /// Draws the label of each waterfall bar that has both a label element and a visible
        /// marker. The text is looked up again and the custom-text flag is always passed as false.
        /// </summary>
        void DrawWaterfallLabels(Graphics gr, PlotContext area2d, YPlotArea pa, WaterfallSeries series, int seriesIndex)
        {
            StackedLayoutData layout = this.BuildWaterfallData(gr, area2d, pa, series, seriesIndex);
            SeriesLabelRenderer cache = new SeriesLabelRenderer(false);

            cache.FontScale = this.lineScale;

            for (int i = 0; i < ((PointLayoutData)layout).Count; i++)
            {
                PaddedTextElement label = layout.Labels[i];
                MarkerElement marker = layout.Markers[i];
                if (label != null && marker != null && marker.IsVisible)
                {
                    // Maps the slot back to the series point index when date values are used.
                    int index = area2d.Scale.UseDateValues ? area2d.Scale.Indexes[i] : i;
                    string text = ChartHelpers.GetPlotPointText(pa, series, index, out _);
                    cache.DrawSeriesLabel(gr, label, text, this.styleProvider, series, seriesIndex, index, false);
                }
            }
        }

        /// <summary>
        /// Builds waterfall geometry by accumulating a running total. Each finite value becomes a
        /// bar from the running total before it to the total after it. Total points restart from
        /// zero: values 5, -2 and a total point of 3 give bars 0→5, 5→3 and 0→3. Connectors, and
        /// labels in vertical plots, are built alongside the bars in the same slots.
        /// </summary>
        private StackedLayoutData BuildWaterfallData(Graphics gr, PlotContext area2d, YPlotArea pa, WaterfallSeries series, int seriesIndex)
        {
            bool mapped = area2d.Scale.UseDateValues;
            int count = mapped ? area2d.Scale.Indexes.Count : series.Count;
            StackedLayoutData result = new StackedLayoutData(count);
            // Advances only on finite values, so skipped or non-finite points leave it unchanged
            // for the next bar.
            double runningTotal = 0.0;
            float gapWidth = series.GapWidth;
            int startIndex = ChartHelpers.GetSeriesStartIndex(area2d.Scale, series);
            List<double> categoryValues = mapped ? new List<double>() : null;
            if (mapped)
            {
                ChartHelpers.GetCategoryValues(out categoryValues, series);
            }
            // PointF.Empty acts as a sentinel meaning no bar has been laid out yet, so the first
            // bar gets no incoming connector.
            PointF previousEnd = PointF.Empty;
            for (int ix = 0; ix < count; ix++)
            {
                // The total flag is looked up by loop slot ix, while the value is read by the
                // mapped point index.
                bool isTotal = series.IsTotal(ix);
                int pointIndex = area2d.Scale.UseDateValues ? area2d.Scale.Indexes[ix] : ix;
                if (pointIndex != -1 && pointIndex < series.Count)
                {
                    double value = series.Values[pointIndex];
                    if (ChartHelpers.IsFiniteValue(value))
                    {
                        double total;
                        if (isTotal)
                        {
                            runningTotal = 0.0;
                            total = value;
                        }
                        else
                        {
                            total = runningTotal + value;
                        }
                        // An infinite total stops the loop, so this point and every later point
                        // get no bar, connector or label.
                        if (double.IsInfinity(total))
                        {
                            break;
                        }
                        int position = ix;
                        if (mapped)
                        {
                            if (categoryValues != null && categoryValues.Count > pointIndex && !double.IsNaN(categoryValues[pointIndex]))
                            {
                                position = (int)System.Math.Floor(categoryValues[pointIndex]);
                            }
                            else
                            {
                                position += startIndex;
                            }
                        }
                        // The bar's half-width in category units is 1/(2*(gapWidth+1)). For
                        // example, a gap width of 1 gives 0.25, so the bar spans half a category
                        // centred on the position.
                        float x1 = area2d.ToValueY(area2d.ToDisplayX(position - 1.0 / (2.0 * (gapWidth + 1.0))));
                        float startY = area2d.ToValueX(area2d.ToPixels(runningTotal));
                        float x2 = area2d.ToValueY(area2d.ToDisplayX(position + 1.0 / (2.0 * (gapWidth + 1.0))));
                        float endY = area2d.ToValueX(area2d.ToPixels(total));
                        // A bar shorter than one pixel, such as one for a zero value, is stretched
                        // to one pixel so it stays visible.
                        if (System.Math.Abs(endY - startY) < 1f)
                        {
                            endY = startY + 1f;
                        }
                        // The marker's drawn rectangle is the bar clipped to the plot bounds.
                        // Visibility is decided only by whether the bar's horizontal span is
                        // visible.
                        RectangleF clipped = RectangleF.Intersect(area2d.PlotBounds, ChartDrawingHelpers.NormalizeRect(x1, startY, x2, endY));
                        MarkerElement marker = new MarkerElement(clipped.X, clipped.Y, clipped.Right, clipped.Bottom, 1f, 0f, pointIndex);
                        marker.Bounds = ChartDrawingHelpers.IntersectRect(area2d.PlotBounds, x1, startY, x2, endY);
                        marker.IsVisible = area2d.IsSpanVisible(x1, x2);
                        result.Markers[ix] = marker;
                        if (series.ShowConnectorLine)
                        {
                            // The connector joins the previous bar's right end to this bar's left
                            // edge. It lands at the bar's start level, or at its end level for
                            // total bars, which start from zero. It is stored in the slot before
                            // this one.
                            if (result.Count != null && previousEnd != PointF.Empty)
                            {
                                result.Count[ix - 1] = new SelectableMarker(previousEnd.X, previousEnd.Y, x1, isTotal ? endY : startY);
                            }
                            // Updated only for laid-out bars, so a skipped point lets the next
                            // connector span the gap.
                            previousEnd = new PointF(x2, endY);
                        }
                        if (series.LabelVisible)
                        {
                            string text = ChartHelpers.GetPlotPointText(pa, series, pointIndex, out _);
                            if (text.Length > 0)
                            {
                                System.Drawing.Font font = this.styleProvider.ResolveSeriesLabelFont(series, seriesIndex, pointIndex);
                                bool scaled = false;
                                if (this.TitleBounds != 1f)
                                {
                                    font = ChartDrawingHelpers.ScaleFont(font, this.TitleBounds);
                                    scaled = true;
                                }
                                // Label elements are only built for vertical plots, so horizontal
                                // waterfalls get no labels from this method.
                                if (pa.Vertical)
                                {
                                    TopLabelElement element = new TopLabelElement(gr, base.TitleBounds.Size, x1, startY, x2, endY, text, font, series.LabelTextDirection, series.LabelRotationAngle, ix);
                                    PaddedTextElement label = element.GetOwner();
                                    // A label that pokes out of the plot is shifted back inside
                                    // with one pixel to spare. For example, a bottom at 305 with
                                    // the plot bottom at 300 shifts it up by 6, to a bottom of
                                    // 299.
                                    if (label.BottomMargin > area2d.PlotBounds.Bottom)
                                    {
                                        float shift = label.BottomMargin - area2d.PlotBounds.Bottom + 1f;
                                        label = new PaddedTextElement(((PositionedItem)label).LeftMargin, label.TopMargin - shift, label.RightMargin, label.BottomMargin - shift, label.LeftMargin, ((TextShape)label).TextDirectionValue, label.LineCount, label.TextExtent, label.OutlinePoints, label.TextDirectionValue);
                                    }
                                    else if (label.TopMargin < area2d.PlotBounds.Top)
                                    {
                                        float shift = area2d.PlotBounds.Top - label.TopMargin + 1f;
                                        label = new PaddedTextElement(((PositionedItem)label).LeftMargin, label.TopMargin + shift, label.RightMargin, label.BottomMargin + shift, label.LeftMargin, ((TextShape)label).TextDirectionValue, label.LineCount, label.TextExtent, label.OutlinePoints, label.TextDirectionValue);
                                    }
                                    result.Labels[ix] = label;
                                }
                                if (scaled)
                                {
                                    font.Dispose();
                                }
                            }
                        }
                        runningTotal = total;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Hit-tests an XY plot area: series are tested from front to back, then X axes, then Y
        /// axes, stopping at the first hit. Nothing is tested, and null is returned, unless the
        /// area has at least one X axis and one Y axis.
        /// </summary>
        private HitTest HitTestXYPlot(Graphics gr, RectangleF rect, ChartModel model, XYPlotArea pa, float posx, float posy)
        {
            HitTest result = null;
            if (pa.XAxes.Count > 0 && pa.YAxes.Count > 0)
            {
                // The panel grid is indexed by X axis position and then Y axis position, so each
                // series uses the panel for its own axis pair.
                CoordinateMapper2D[,] panels = this.BuildPanelGrid(gr, rect, model, pa);
                bool reverse = pa.ZAxis.Reverse;
                for (int j = 0; result == null && j < pa.Series.Count; j++)
                {
                    // The order is the reverse of DrawXYPlot's drawing order, so the series
                    // painted last, which is topmost, is tested first.
                    int index = reverse ? j : pa.Series.Count - 1 - j;
                    XYSeries series = (XYSeries)pa.Series[index];
                    if (!GetSeriesVisible(series))
                    {
                        continue;
                    }
                    // A series whose X or Y axis id matches no axis of the area is skipped.
                    int xIndex = -1;
                    for (int m = 0; m < pa.XAxes.Count; m++)
                    {
                        if (series.XAxisId == pa.XAxes[m].AxisId)
                        {
                            xIndex = m;
                            break;
                        }
                    }
                    if (xIndex < 0)
                    {
                        continue;
                    }
                    int yIndex = -1;
                    for (int n = 0; n < pa.YAxes.Count; n++)
                    {
                        if (series.YAxisId == pa.YAxes[n].AxisId)
                        {
                            yIndex = n;
                            break;
                        }
                    }
                    if (yIndex < 0)
                    {
                        continue;
                    }
                    // Only point, line and bubble series are hit-tested; any other XY series type
                    // leaves the result null and the loop continues.
                    if (series is XYPointSeries)
                    {
                        result = this.HitTestPointSeries(gr, panels[xIndex, yIndex], pa, (XYPointSeries)series, index, posx, posy);
                    }
                    else if (series is XYLineSeries)
                    {
                        result = this.HitTestLineSeries(gr, panels[xIndex, yIndex], pa, (XYLineSeries)series, index, posx, posy);
                    }
                    else if (series is XYBubbleSeries)
                    {
                        result = this.HitTestBubbleSeries(gr, panels[xIndex, yIndex], pa, (XYBubbleSeries)series, index, posx, posy);
                    }
                }
                if (result == null)
                {
                    // Axes are always tested against the first panel, whatever their own position
                    // in the grid.
                    CoordinateMapper2D firstPanel = panels[0, 0];
                    foreach (ValueAxis axis in pa.XAxes)
                    {
                        result = this.HitTestXYValueAxis(gr, firstPanel, pa, axis, posx, posy);
                        if (result != null)
                        {
                            break;
                        }
                    }
                    if (result == null)
                    {
                        foreach (ValueAxis axis in pa.YAxes)
                        {
                            result = this.HitTestValueAxis(gr, firstPanel, pa, axis, posx, posy);
                            if (result != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Paints an XY plot area in layers: back wall, X and Y rulers, every visible series, error
        /// bars, series labels, and finally axis labels. Drawing series before labels and axes
        /// keeps text on top of data. Nothing is drawn unless the area has at least one X axis and
        /// one Y axis.
        /// </summary>
        private void DrawXYPlot(Graphics gr, RectangleF rect, ChartModel model, XYPlotArea pa)
        {
            if (pa.XAxes.Count > 0 && pa.YAxes.Count > 0)
            {
                CoordinateMapper2D[,] panels = this.BuildPanelGrid(gr, rect, model, pa);
                bool reverse = pa.ZAxis.Reverse;
                this.DrawBackWall(gr, panels, pa);
                for (int i = 0; i < pa.XAxes.Count; i++)
                {
                    // X rulers use the panel in the first Y-axis row and Y rulers the panel in the
                    // first X-axis column.
                    this.DrawXRuler(gr, panels[i, 0], pa, pa.XAxes[i]);
                }
                for (int j = 0; j < pa.YAxes.Count; j++)
                {
                    this.DrawYRuler(gr, panels[0, j], pa, pa.YAxes[j]);
                }
                // Filled by DrawLineSeries while the series are drawn, then painted in one pass
                // after all series, so error bars sit above every series.
                Dictionary<Series, ErrorBarElement[]> errorBars = new Dictionary<Series, ErrorBarElement[]>();
                for (int k = 0; k < pa.Series.Count; k++)
                {
                    // The ZAxis Reverse flag flips the drawing order of the series, and the
                    // hit-test order flips with it.
                    int index = reverse ? pa.Series.Count - 1 - k : k;
                    XYSeries series = (XYSeries)pa.Series[index];
                    if (!GetSeriesVisible(series))
                    {
                        continue;
                    }
                    int xIndex = -1;
                    for (int m = 0; m < pa.XAxes.Count; m++)
                    {
                        if (series.XAxisId == pa.XAxes[m].AxisId)
                        {
                            xIndex = m;
                            break;
                        }
                    }
                    if (xIndex < 0)
                    {
                        continue;
                    }
                    int yIndex = -1;
                    for (int n = 0; n < pa.YAxes.Count; n++)
                    {
                        if (series.YAxisId == pa.YAxes[n].AxisId)
                        {
                            yIndex = n;
                            break;
                        }
                    }
                    if (yIndex < 0)
                    {
                        continue;
                    }
                    if (series is XYPointSeries)
                    {
                        this.DrawPointSeries(gr, panels[xIndex, yIndex], pa, (XYPointSeries)series, index);
                    }
                    else if (series is XYLineSeries)
                    {
                        this.DrawLineSeries(gr, panels[xIndex, yIndex], pa, (XYLineSeries)series, index, errorBars);
                    }
                    else if (series is XYBubbleSeries)
                    {
                        this.DrawBubbleSeries(gr, panels[xIndex, yIndex], pa, (XYBubbleSeries)series, index);
                    }
                }
                GraphicsState gState = gr.Save();
                // Error bars of all series are clipped to the first panel's bounds, and the clip
                // is removed again before labels are drawn.
                gr.IntersectClip(panels[0, 0].Bounds);
                foreach (KeyValuePair<Series, ErrorBarElement[]> entry in errorBars)
                {
                    ErrorBarElement[] bars = entry.Value;
                    Series owner = entry.Key;
                    if (bars != null && bars.Length != 0)
                    {
                        ChartDrawingHelpers.DrawErrorBars(gr, owner, bars, true, this.styleProvider);
                    }
                }
                gr.Restore(gState);
                // The label pass repeats the axis lookup so labels reach the same panel as their
                // series, after every series and error bar is painted.
                for (int t = 0; t < pa.Series.Count; t++)
                {
                    int index = reverse ? pa.Series.Count - 1 - t : t;
                    XYSeries series = (XYSeries)pa.Series[index];
                    if (!GetSeriesVisible(series))
                    {
                        continue;
                    }
                    int xIndex = -1;
                    for (int w = 0; w < pa.XAxes.Count; w++)
                    {
                        if (series.XAxisId == pa.XAxes[w].AxisId)
                        {
                            xIndex = w;
                            break;
                        }
                    }
                    if (xIndex < 0)
                    {
                        continue;
                    }
                    int yIndex = -1;
                    for (int x = 0; x < pa.YAxes.Count; x++)
                    {
                        if (series.YAxisId == pa.YAxes[x].AxisId)
                        {
                            yIndex = x;
                            break;
                        }
                    }
                    if (yIndex < 0)
                    {
                        continue;
                    }
                    if (series is XYPointSeries)
                    {
                        this.DrawPointSeriesLabels(gr, panels[xIndex, yIndex], pa, (XYPointSeries)series, index);
                    }
                    else if (series is XYLineSeries)
                    {
                        this.DrawLineSeriesLabels(gr, panels[xIndex, yIndex], pa, (XYLineSeries)series, index);
                    }
                    else if (series is XYBubbleSeries)
                    {
                        this.DrawBubbleSeriesLabels(gr, panels[xIndex, yIndex], pa, (XYBubbleSeries)series, index);
                    }
                }
                for (int y = 0; y < pa.XAxes.Count; y++)
                {
                    this.DrawHorizontalAxisLabels(gr, panels[y, 0], pa, pa.XAxes[y]);
                }
                for (int z = 0; z < pa.YAxes.Count; z++)
                {
                    this.DrawVerticalAxisLabels(gr, panels[0, z], pa, pa.YAxes[z]);
                }
            }
        }

        /// <summary>
        /// Computes the range and ticks of a value axis from the series bound to it by X axis id.
        /// Auto minimum or maximum are taken from the series' X values, or from point indexes when
        /// a series has none; fixed settings are kept. The extents then pass through helper
        /// adjustments, unit computation and snapping before the tick lists are generated.
        /// </summary>
        private AxisScale2 CreateValueAxisRange(XYPlotArea cartesian, ValueAxis axis)
        {
            AxisScale2 result = new AxisScale2();
            bool autoMinimum = axis.AutoMinimum;
            bool autoMaximum = axis.AutoMaximum;
            bool autoMajorUnit = axis.AutoMajorUnit;
            bool autoMinorUnit = axis.AutoMinorUnit;
            bool autoLabelUnit = axis.AutoLabelUnit;
            // MaxValue and MinValue sentinels let the first finite X value replace them. If no
            // series contributes a value, the sentinels reach the helpers unchanged.
            double minimum = (autoMinimum ? double.MaxValue : axis.Minimum);
            double maximum = (autoMaximum ? double.MinValue : axis.Maximum);
            double majorUnit = (autoMajorUnit ? 1.0 : axis.MajorUnit);
            double minorUnit = (autoMinorUnit ? 1.0 : axis.MinorUnit);
            double labelUnit = (autoLabelUnit ? 1.0 : axis.LabelUnit);
            bool logarithmic = axis.Logarithmic;
            double logarithmicBase = axis.LogarithmicBase;
            int xValueCount = 0;
            foreach (XYSeries series in cartesian.Series)
            {
                // Series on other X axes are skipped. When neither bound is automatic, every
                // series is skipped, because the data scan would change nothing.
                if (series.XAxisId != axis.AxisId || !(autoMinimum | autoMaximum))
                {
                    continue;
                }
                if (series is XYPointSeries)
                {
                    XYPointSeries xYPointSeries = (XYPointSeries)series;
                    // Each matching series overwrites this count, so it ends as the X value count
                    // of the last matching series.
                    xValueCount = xYPointSeries.XValues.Count;
                    for (int i = 0; i < xYPointSeries.Count; i++)
                    {
                        // When the series has any X values they are indexed by point, so the list
                        // needs at least Count entries. Otherwise the point index itself is the X
                        // value.
                        double x = ((xYPointSeries.XValues.Count > 0) ? xYPointSeries.XValues[i] : i);
                        if (ChartHelpers.IsFiniteValue(x))
                        {
                            if (autoMinimum)
                            {
                                minimum = Math.Min(minimum, x);
                            }
                            if (autoMaximum)
                            {
                                maximum = Math.Max(maximum, x);
                            }
                        }
                    }
                    continue;
                }
                if (series is XYLineSeries)
                {
                    XYLineSeries xYLineSeries = (XYLineSeries)series;
                    xValueCount = xYLineSeries.XValues.Count;
                    bool smoothedLine = xYLineSeries.SmoothedLine;
                    // Smoothed lines build spline segments over the X values so the curve between
                    // points can widen the range.
                    ChartHelpers.SplineSegment[] segments = (smoothedLine ? ChartHelpers.BuildSplineSegments(xYLineSeries.XValues) : null);
                    for (int j = 0; j < xYLineSeries.Count; j++)
                    {
                        double x = ((xYLineSeries.XValues.Count > 0) ? xYLineSeries.XValues[j] : j);
                        if (ChartHelpers.IsFiniteValue(x))
                        {
                            if (autoMinimum)
                            {
                                minimum = Math.Min(minimum, x);
                            }
                            if (autoMaximum)
                            {
                                maximum = Math.Max(maximum, x);
                            }
                        }
                        // Segment j-1 covers the stretch from point j-1 to point j and is sampled
                        // only when it exists and the series has explicit X values.
                        if (smoothedLine && xYLineSeries.XValues.Count > 0 && j > 0 && segments[j - 1] != null)
                        {
                            // Seven interior samples are taken at eighths: for j = 3 the
                            // parameters run 2.125, 2.25, … 2.875.
                            for (int k = 0; k < 7; k++)
                            {
                                double smoothed = segments[j - 1].Evaluate(j - 1 + (k + 1) / 8.0);
                                if (ChartHelpers.IsFiniteValue(smoothed))
                                {
                                    if (autoMinimum)
                                    {
                                        minimum = Math.Min(minimum, smoothed);
                                    }
                                    if (autoMaximum)
                                    {
                                        maximum = Math.Max(maximum, smoothed);
                                    }
                                }
                            }
                        }
                    }
                    continue;
                }
                // Series of any other type do not contribute to the range.
                if (!(series is XYBubbleSeries))
                {
                    continue;
                }
                XYBubbleSeries xYBubbleSeries = (XYBubbleSeries)series;
                xValueCount = xYBubbleSeries.XValues.Count;
                for (int l = 0; l < xYBubbleSeries.Count; l++)
                {
                    double x = ((xYBubbleSeries.XValues.Count > 0) ? xYBubbleSeries.XValues[l] : l);
                    if (ChartHelpers.IsFiniteValue(x))
                    {
                        if (autoMinimum)
                        {
                            minimum = Math.Min(minimum, x);
                        }
                        if (autoMaximum)
                        {
                            maximum = Math.Max(maximum, x);
                        }
                    }
                }
            }
            // The steps run in a fixed order: the adjusted minimum feeds the maximum adjustment,
            // and both feed the unit calculations below.
            minimum = ChartHelpers.AdjustAxisMinimum(minimum, maximum, logarithmic, logarithmicBase, autoMinimum, autoMaximum);
            maximum = ChartHelpers.AdjustAxisMaximum(minimum, maximum, logarithmic, logarithmicBase);
            // The three units are clamped through separate helpers, one for each of the major,
            // minor and label units.
            majorUnit = ChartHelpers.ClampToMinimum(majorUnit, logarithmic, logarithmicBase);
            minorUnit = ChartHelpers.ClampToMinimumForBar(minorUnit, logarithmic, logarithmicBase);
            labelUnit = ChartHelpers.ClampToMinimumForLine(labelUnit, logarithmic, logarithmicBase);
            if (autoMinimum)
            {
                minimum = ChartHelpers.AdjustLowerBound(minimum, maximum, logarithmic, logarithmicBase);
            }
            if (autoMaximum)
            {
                maximum = ChartHelpers.AdjustUpperBound(minimum, maximum, logarithmic, logarithmicBase);
            }
            // The major unit is derived from the adjusted range, taking the minor setting into
            // account, before the minor unit is derived from the major one.
            if (autoMajorUnit)
            {
                majorUnit = ChartHelpers.ComputeMajorUnit(minimum, maximum, autoMinorUnit, minorUnit, logarithmic, logarithmicBase);
            }
            if (autoMinorUnit)
            {
                minorUnit = ChartHelpers.ComputeMinorUnit(minimum, maximum, majorUnit, logarithmic);
            }
            // An automatic label unit is derived from the range and the major unit.
            if (autoLabelUnit)
            {
                labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit);
            }
            // Snapping the bounds outward to major-unit steps must follow the unit calculation
            // because it needs the final major unit. A zero X value count tells the maximum helper
            // that the series use point indexes.
            if (autoMinimum)
            {
                minimum = ChartHelpers.FloorToInterval(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            }
            if (autoMaximum)
            {
                maximum = ChartHelpers.CeilToIntervalWithOffset(minimum, maximum, majorUnit, logarithmic, logarithmicBase, xValueCount == 0);
            }
            result.Minimum = minimum;
            result.Maximum = maximum;
            // Reverse on the axis becomes the scale's inverted flag.
            result.Inverted = axis.Reverse;
            result.Logarithmic = logarithmic;
            result.LogBase = logarithmicBase;
            // Major, minor and label tick values are generated from the final bounds and their
            // matching units, with log spacing when the axis is logarithmic.
            result.MajorValues = ChartHelpers.GetLogTickValues(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            result.MinorValues = ChartHelpers.GetLogSubTickValues(minimum, maximum, minorUnit, logarithmic, logarithmicBase);
            result.CustomValues = ChartHelpers.GetLogTickValuesRounded(minimum, maximum, labelUnit, logarithmic, logarithmicBase);
            return result;
        }
    }
}
