/*
 * Paints a small symbol for one series or data point inside a caller-given box, works out where a
 * plot area sits inside the chart bounds, and routes drawing and hit testing to the handler for
 * each plot-area kind. DrawSeries asks styleProvider for the fill, border and marker of the series
 * kind, then paints a rectangle, a marker, or a line with a marker. It dims the symbol when the
 * ValueHolder state holds a SeriesInfo that highlights some other item. ComputePlotBounds turns
 * the plot area's fractional location and size into pixel corners, and GetPlotRectangle,
 * HitTestPlotArea and DrawPlotArea all start from that result. Hit testing on Y plot areas checks
 * axes before series, and HitTestMixSeries checks line members before bar members.
 */
using System;
using System.Drawing;
using System.Linq;

namespace FarPoint.Win.Chart
{
    public partial class Chart2DRenderer : ChartRenderer
    {
        /// <summary>
        /// The box runs from corner (x0, y0) to the opposite corner (x2, y2); these are corners,
        /// not a width and height. The branches are an if/else-if chain, so the first type check a
        /// series matches decides its symbol, and reordering them can change what a series looks
        /// like. state.Value may carry a SeriesInfo describing the highlighted item, which some
        /// branches read to decide whether to dim their styles.
        /// </summary>
        private void DrawSeries(Graphics graphics, float x0, float y0, float x2, float y2, Series s, int seriesIndex, int pointIndex, bool canCluster, int itemCount, ValueHolder state)
        {

            // Marker symbols are inset by an eighth of the box on every side. For example, a box
            // from x0=0 to x2=16 gives marginX=2 and x1=14, so a marker spans 2..14. x1 and y1 are
            // the inset far corners that go with x0+marginX and y0+marginY.
            float marginX = (x2 - x0) / 8f;
            float marginY = (y2 - y0) / 8f;
            float x1 = x2 - (x2 - x0) / 8f;
            float y1 = y2 - (y2 - y0) / 8f;

            // A histogram takes its bar styling from its first inner series, cast with as. bs is
            // null when that element is not a BarSeries.
            if (s is HistogramSeries)
            {
                BarSeries bs = (((HistogramSeries)s).Series)[0] as BarSeries;
                Fill fill = styleProvider.ResolveBarFillOrDefault(bs, seriesIndex, pointIndex);
                
                Line line = styleProvider.ResolveBarBorderFallback(bs, seriesIndex, pointIndex);

                SeriesInfo info;
                // Dimming applies only when the highlighted item belongs to this histogram group.
                // The symbol stays bright only when the highlight is the inner bar series itself
                // with PointIndex -1. If the highlight is the bar series at a specific point, or
                // any other member of the group, the symbol is dimmed.
                if (state.Value is SeriesInfo)
                {
                    info = state.Value as SeriesInfo;
                    if(info.SeriesGroup == s)
                    {
                        if ((info.Series == bs && info.PointIndex != -1) || info.Series != bs)
                        {
                            line = styleProvider.DimLine(line);
                            fill = styleProvider.DimFill(fill);
                        }
                    }
                }
                // The fill is painted before the outline so the border stays visible on top of it.
                ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                // Each branch that resolves a fill releases it with the fastRender flag after both
                // fill and outline are painted. A new branch that resolves a fill needs the same
                // call after its last use.
                fill.ReleaseResources(fastRender);

            }
            else if(s is BoxWhiskerSeries)
            {
                BoxWhiskerSeries bws = s as BoxWhiskerSeries;
                Fill fill = styleProvider.ResolveBoxWhiskerFill(bws, seriesIndex, pointIndex);
                Line line = styleProvider.ResolveBoxWhiskerBorder(bws, seriesIndex, pointIndex);

                SeriesInfo info;
                if(state.Value is SeriesInfo)
                {
                    info = state.Value as SeriesInfo;
                    // Box-and-whisker dimming looks only at the series index. When the highlight
                    // targets a BoxWhiskerSeries with a real SeriesIndex, every box whose
                    // seriesIndex differs is dimmed. For example, with a highlight on index 1, the
                    // symbols for series 0 and 2 dim and series 1 stays bright.
                    if(info.TargetObject is BoxWhiskerSeries && info.SeriesIndex != -1)
                    {
                        if(seriesIndex != info.SeriesIndex)
                        {
                            line = styleProvider.DimLine(line);
                            fill = styleProvider.DimFill(fill);
                        }
                    }
                }
                ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is BarSeries)
            {
                BarSeries bs = (BarSeries)s;
                // The bar fill is resolved with the clustering flag first. A funnel then replaces
                // it with the fill-or-default resolution, so funnels ignore canCluster for their
                // fill.
                Fill fill = styleProvider.ResolveBarFill(bs, seriesIndex, pointIndex, canCluster);
                if (s is FunnelSeries)  
                {
                    fill = styleProvider.ResolveBarFillOrDefault(bs, seriesIndex, pointIndex);
                }
                Line line = styleProvider.ResolveBarBorderFallback(bs, seriesIndex, pointIndex);
                SeriesInfo info;
                // Only funnels take part in dimming here. A funnel symbol dims when the highlight
                // names this same series at a specific point. A highlight of the whole series
                // (PointIndex -1) leaves it bright.
                if (state.Value is SeriesInfo && s is FunnelSeries) 
                {
                    info = state.Value as SeriesInfo;
                    if (info.Series == s && info.PointIndex != -1)
                    {
                      line = styleProvider.DimLine(line);
                        fill = styleProvider.DimFill(fill);
                    }
                }
                ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is PointSeries)
            {
                // Point symbols draw the resolved marker in the box inset by marginX and marginY,
                // filling it first and then outlining it.
                PointSeries ps = (PointSeries)s;
                Line line = styleProvider.ResolvePointBorder(ps, seriesIndex, pointIndex, canCluster);
                Fill fill = styleProvider.ResolvePointFill(ps, seriesIndex, pointIndex, canCluster);
                Marker marker = styleProvider.ResolvePointMarker(ps, seriesIndex, pointIndex, canCluster);
                ChartDrawingHelpers.FillMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, fill);
                ChartDrawingHelpers.DrawMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is LineSeries)
            {
                LineSeries ls = (LineSeries)s;
                
                // A line-series symbol is the series line drawn across the full width at
                // mid-height, with the point marker centered on it. lineRef is the series line
                // style, and line is the per-point marker border.
                Line lineRef = styleProvider.ResolveLineBorderDefault(ls, seriesIndex, pointIndex, false);
                Line line = styleProvider.ResolveLinePointBorder(ls, seriesIndex, pointIndex, canCluster);
                Fill fill = styleProvider.ResolveLinePointFill(ls, seriesIndex, pointIndex, canCluster);
                Marker marker = styleProvider.ResolveLinePointMarker(ls, seriesIndex, pointIndex, false, canCluster);

                float midY = (y0 + y2) / 2;
                float midX = (x0 + x2) / 2;
                // The marker width is its Size plus one, or zero for NoMarker. Any other marker
                // must be a BuiltinMarker, or the cast throws InvalidCastException.
                float size = (marker is NoMarker) ? 0 : ((BuiltinMarker)marker).Size + 1;
                // The horizontal extent is recentred on the box middle and x1 is overwritten, so
                // the marker is size wide. The vertical extent keeps the eighth-inset box. For
                // example, with x0=0, x2=16 and Size 5, size is 6, midX is 8, and the marker spans
                // x 5..11.
                float markerX0 = midX - size / 2;
                x1 = midX + size / 2;

                 // The line goes down before the marker so the marker covers the line where they
                 // overlap.
                 ChartDrawingHelpers.DrawClippedLine(graphics, x0, midY, x2, midY, lineRef);
                ChartDrawingHelpers.FillMarker(graphics, markerX0, y0 + marginY, x1, y1, marker, fill);
                ChartDrawingHelpers.DrawMarker(graphics, markerX0, y0 + marginY, x1, y1, marker, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is AreaSeries)
            {
                AreaSeries _as = (AreaSeries)s;
                Fill fill = styleProvider.ResolveAreaFill(_as, seriesIndex, pointIndex);
                Line line = styleProvider.ResolveAreaBorder(_as, seriesIndex, pointIndex);
                ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is HighLowCloseSeries)
            {
                HighLowCloseSeries hlcs = (HighLowCloseSeries)s;
                // A high-low-close symbol is a vertical stroke through the box center from top to
                // bottom, plus a close tick from the center to the right edge at mid-height. For
                // example, a 0..12 box gives a stroke at x=6 and a tick from (6,6) to (12,6).
                Line line = styleProvider.ResolveHighLowCloseLine(hlcs, seriesIndex, pointIndex);
                float midX = (x0 + x2) / 2;
                float midY = (y0 + y2) / 2;
                ChartDrawingHelpers.DrawClippedLine(graphics, midX, y0, midX, y2, line);
                ChartDrawingHelpers.DrawClippedLine(graphics, midX, midY, x2, midY, line);
            }
            else if (s is OpenHighLowCloseSeries)
            {
                OpenHighLowCloseSeries ohlcs = (OpenHighLowCloseSeries)s;
                Line line = styleProvider.ResolveOpenHighLowCloseUpLine(ohlcs, seriesIndex, pointIndex);
                float midX = (x0 + x2) / 2;
                float midY = (y0 + y2) / 2;
                float y02;
                float y12;

                // y02 and y12 split the box height into thirds. For example, y0=0 and y2=12 give
                // y02=4 and y12=8. The right-hand tick is drawn at y02 and the left-hand tick at
                // y12, both in the up-line style.
                y02 = y0 + (y2 - y0) / 3;
                y12 = y2 - (y2 - y0) / 3;

                ChartDrawingHelpers.DrawClippedLine(graphics, midX, y0, midX, y2, line);
                ChartDrawingHelpers.DrawClippedLine(graphics, midX, y02, x2, y02, line);
                ChartDrawingHelpers.DrawClippedLine(graphics, x0, y12, midX, y12, line);
            }
            else if (s is CandlestickSeries)
            {
                CandlestickSeries cs = (CandlestickSeries)s;
                Fill fill = styleProvider.ResolveCandlestickUpFill(cs, seriesIndex, pointIndex);
                Line line = styleProvider.ResolveCandlestickUpBorder(cs, seriesIndex, pointIndex);
                float midX = (x0 + x2) / 2;
                float midY = (y0 + y2) / 2;
                float y02;
                float y12;

                // The candlestick body spans the middle third of the box, from y02 to y12. The
                // full-height wick is drawn first so the filled body covers it inside that band.
                y02 = y0 + (y2 - y0) / 3;
                y12 = y2 - (y2 - y0) / 3;

                ChartDrawingHelpers.DrawClippedLine(graphics, midX, y0, midX, y2, line);
                ChartDrawingHelpers.FillRectShape(graphics, x0, y02, x2, y12, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y02, x2, y12, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is HighLowBarSeries)
            {
                HighLowBarSeries hlbs = (HighLowBarSeries)s;
                Fill fill = styleProvider.ResolveHighLowBarFill(hlbs, seriesIndex, pointIndex, canCluster);
                Line line = styleProvider.ResolveHighLowBarBorder(hlbs, seriesIndex, pointIndex);
                ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is HighLowAreaSeries)
            {
                HighLowAreaSeries hlas = (HighLowAreaSeries)s;
                Fill fill = styleProvider.ResolveHighLowAreaFill(hlas, seriesIndex, pointIndex);
                Line line = styleProvider.ResolveHighLowAreaBorder(hlas, seriesIndex, pointIndex);
                ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is XYPointSeries)
            {
                XYPointSeries xys = (XYPointSeries)s;
                Fill fill = styleProvider.ResolveXYPointFill(xys, seriesIndex, pointIndex, canCluster);
                Line line = styleProvider.ResolveXYPointBorder(xys, seriesIndex, pointIndex, canCluster);
                Marker marker = styleProvider.ResolveXYPointMarker(xys, seriesIndex, pointIndex, canCluster);
                ChartDrawingHelpers.FillMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, fill);
                ChartDrawingHelpers.DrawMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is XYLineSeries)
            {
                // Uses the same layout as the LineSeries branch: a full-width line at mid-height,
                // with the marker centered at midX and Size+1 wide.
                XYLineSeries xyls = (XYLineSeries)s;
                Line lineRef = styleProvider.ResolveXYLineBorderDefault(xyls, seriesIndex, pointIndex, false);
                Line line = styleProvider.ResolveXYLinePointBorder(xyls, seriesIndex, pointIndex, canCluster);
                Fill fill = styleProvider.ResolveXYLinePointFill(xyls, seriesIndex, pointIndex, canCluster);
                Marker marker = styleProvider.ResolveXYLinePointMarker(xyls, seriesIndex, pointIndex, canCluster);

                float midY = (y0 + y2) / 2;
                float midX = (x0 + x2) / 2;
                float size = (marker is NoMarker) ? 0 : ((BuiltinMarker)marker).Size + 1;
                float markerX0 = midX - size / 2;
                x1 = midX + size / 2;

                ChartDrawingHelpers.DrawClippedLine(graphics, x0, midY, x2, midY, lineRef);
                ChartDrawingHelpers.FillMarker(graphics, markerX0, y0 + marginY, x1, y1, marker, fill);
                fill.ReleaseResources(fastRender);
            }
            else if (s is XYBubbleSeries)
            {
                XYBubbleSeries xybs = (XYBubbleSeries)s;
                // Negative styling is chosen only when pointIndex falls inside SizeValues and that
                // size is below zero. An out-of-range index, including -1, gets the positive fill
                // and border. The bubble is a circle filling the whole box, with no eighth inset.
                bool bNF = (0 <= pointIndex && pointIndex < xybs.SizeValues.Count) ? xybs.SizeValues[pointIndex] < 0 : false;

                Fill fill = bNF ? styleProvider.ResolveBubbleNegativeFill(xybs, seriesIndex, pointIndex) : styleProvider.ResolveBubblePositiveFill(xybs, seriesIndex, pointIndex, canCluster);
                Line line = bNF ? styleProvider.ResolveBubbleNegativeBorder(xybs, seriesIndex, pointIndex) : styleProvider.ResolveBubblePositiveBorder(xybs, seriesIndex, pointIndex);
                ChartDrawingHelpers.FillMarkerShape(graphics, x0, y0, x2, y2, MarkerShape.Circle, fill);
                ChartDrawingHelpers.DrawMarkerShape(graphics, x0, y0, x2, y2, MarkerShape.Circle, line, false);
                fill.ReleaseResources(fastRender);
            }
            else if (s is XYZPointSeries)
            {
                XYZPointSeries xyzs = (XYZPointSeries)s;
                Fill fill = styleProvider.ResolveXYZPointFill(xyzs, seriesIndex, pointIndex, canCluster);
                Line line = styleProvider.ResolveXYZPointBorder(xyzs, seriesIndex, pointIndex, canCluster);
                Marker marker = styleProvider.ResolveXYZPointMarker(xyzs, seriesIndex, pointIndex, canCluster);
                ChartDrawingHelpers.FillMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, fill);
                ChartDrawingHelpers.DrawMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is XYZLineSeries)
            {
                XYZLineSeries xyzls = (XYZLineSeries)s;
                // Unlike the LineSeries branch, the marker keeps the full inset box instead of a
                // centered Size+1 width. Only the line itself is placed at mid-height.
                Line lineRef = styleProvider.ResolveXYZLineBorder(xyzls, seriesIndex, pointIndex, canCluster);
                Line line = styleProvider.ResolveXYZLinePointBorder(xyzls, seriesIndex, pointIndex, canCluster);
                Fill fill = styleProvider.ResolveXYZLinePointFill(xyzls, seriesIndex, pointIndex, canCluster);
                Marker marker = styleProvider.ResolveXYZLinePointMarker(xyzls, seriesIndex, pointIndex, canCluster);

                float midY = (y0 + y2) / 2;

                ChartDrawingHelpers.DrawClippedLine(graphics, x0, midY, x2, midY, lineRef);
                ChartDrawingHelpers.FillMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, fill);
                ChartDrawingHelpers.DrawMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is XYZSurfaceSeries)
            {
                XYZSurfaceSeries xyzss = (XYZSurfaceSeries)s;
                // Surface styling is resolved from the series index alone, so every point of a
                // surface series yields the same symbol.
                Fill fill = styleProvider.ResolveSurfaceFill(xyzss, seriesIndex);
                Line line = styleProvider.ResolveSurfaceLine(xyzss, seriesIndex);
                ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is PieSeries)
            {
                PieSeries ps = (PieSeries)s;
                Fill fill = styleProvider.ResolvePieFill(ps, seriesIndex, pointIndex);
                Line line = styleProvider.ResolvePieBorder(ps, seriesIndex, pointIndex);
                ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is SunburstSeries)
            {
                SunburstSeries ss = (SunburstSeries)s;

                // A sunburst symbol is drawn only for a node with a positive total. pointIndex
                // must be a valid index into TreeData.Nodes whenever TreeData.Nodes is not empty.
                if ((ss.TreeData.Nodes.Count > 0) && (ss.TreeData.Nodes[pointIndex].TotalValue > 0d))
                {
                    // The fill falls back in order: the per-point sunburst fill, then the series
                    // Fill, then a default chosen by the node's ChildNodeIndex. Both fill and line
                    // pass through the grayscale helpers before any dimming, so dimming works on
                    // the converted styles.
                    Fill fill = styleProvider.GetSunburstFill(ss, pointIndex) ?? ss.Fill ??
                        styleProvider.GetSunburstDefaultFill(ss, seriesIndex, ss.TreeData.Nodes[pointIndex].ChildNodeIndex);
                    fill = ChartDrawingHelpers.ToGrayscaleFill(fill, AntiAlias);
                    Line line = styleProvider.GetSunburstBorder(ss, seriesIndex, pointIndex) ?? ss.Border ??
                        styleProvider.CreateSecondarySolidLine();
                    line = ChartDrawingHelpers.ToGrayscaleLine(line, AntiAlias);

                    // enablExp is the "stay bright" flag. It turns false when an IndexedSeriesInfo
                    // with a point or extra index targets this seriesIndex. It turns back to true
                    // for the node whose pointIndex equals that PointIndex or ExtraIndex. For
                    // example, a highlight of series 0 at PointIndex 4 keeps node 4 bright, dims
                    // node 2, and leaves series 1 untouched.
                    bool enablExp = true;
                    if (state.Value is IndexedSeriesInfo)
                    {
                        IndexedSeriesInfo seriesItemInfo = state.Value as IndexedSeriesInfo;
                        if (seriesItemInfo.ExtraIndex != -1 || seriesItemInfo.PointIndex != -1)
                        {
                            if (seriesItemInfo.SeriesIndex == seriesIndex)
                            {
                                enablExp = false;
                            }
                        }
                    }
                    if (!enablExp && state.Value is IndexedSeriesInfo)
                    {
                        IndexedSeriesInfo seriesItemInfo = state.Value as IndexedSeriesInfo;
                        if (seriesItemInfo.TargetObject is SunburstSeries)
                        {
                            if ((seriesItemInfo.PointIndex != -1 && pointIndex == seriesItemInfo.PointIndex) ||
                                (seriesItemInfo.ExtraIndex != -1 && pointIndex == seriesItemInfo.ExtraIndex))
                            {
                                enablExp = true;
                            }
                        }
                    }
                    // Dimming replaces both styles only after the fill and line have been fully
                    // resolved and converted.
                    if (!enablExp)
                    {
                        fill = styleProvider.DimFill(fill);
                        line = styleProvider.DimLine(line);
                    }
                    ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                    ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                    fill.ReleaseResources(fastRender);
                }
            }
            else if (s is TreemapSeries)
            {
                TreemapSeries ms = (TreemapSeries)s;

                // A treemap symbol needs existing nodes, a non-negative node total, and a positive
                // root total. Unlike sunburst, a node totalling zero is still drawn. pointIndex
                // must be a valid index into TreeData.Nodes whenever nodes exist.
                if ((ms.TreeData.Nodes.Count > 0) && (ms.TreeData.Nodes[pointIndex].TotalValue >= 0) &&
                    (ms.TreeData.Root.TotalValue > 0))
                {
                    Fill fill = styleProvider.GetTreemapFill(ms, pointIndex) ?? ms.Fill ??
                        styleProvider.GetTreemapDefaultFill(ms, seriesIndex, ms.TreeData.Nodes[pointIndex].ChildNodeIndex);
                    fill = ChartDrawingHelpers.ToGrayscaleFill(fill, AntiAlias);
                    // The border fallback ends in the default solid line, where sunburst ends in
                    // the secondary solid line.
                    Line line = styleProvider.GetTreemapBorder(ms, seriesIndex, pointIndex) ?? ms.Border ??
                        styleProvider.CreateDefaultSolidLine();
                    line = ChartDrawingHelpers.ToGrayscaleLine(line, AntiAlias);
                    SeriesInfo info;
                    if (state.Value is SeriesInfo)
                    {
                        info = state.Value as SeriesInfo;
                        // Only a highlight that targets a TreemapSeries at this seriesIndex can
                        // dim here. The symbol dims when the highlight names another series
                        // object, or names a point other than this one. For example, PointIndex 2
                        // keeps node 2 bright and dims node 5. PointIndex -1 on this same series
                        // dims nothing.
                        if (info.TargetObject is TreemapSeries && info.SeriesIndex == seriesIndex)
                        {
                            if (info.Series != s || (info.PointIndex != -1 && pointIndex != info.PointIndex &&
                                pointIndex != info.PointIndex))
                            {
                                fill = styleProvider.DimFill(fill);
                                line = styleProvider.DimLine(line);
                            }
                        }
                    }
                    ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                    ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                    fill.ReleaseResources(fastRender);
                }
            }
            else if (s is PolarPointSeries)
            {
                // Polar points use the same eighth-inset marker box as the other point kinds.
                PolarPointSeries ppolar = (PolarPointSeries)s;
                Fill fill = styleProvider.ResolvePolarPointFill(ppolar, seriesIndex, pointIndex, canCluster);
                Line line = styleProvider.ResolvePolarPointBorder(ppolar, seriesIndex, pointIndex, canCluster);
                Marker marker = styleProvider.ResolvePolarPointMarker(ppolar, seriesIndex, pointIndex, canCluster);
                ChartDrawingHelpers.FillMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, fill);
                ChartDrawingHelpers.DrawMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is PolarLineSeries)
            {
                PolarLineSeries plineseries = (PolarLineSeries)s;
                // The polar line uses the centered marker layout of the LineSeries branch,
                // resolving the line style with both the false flag and canCluster.
                Line lineRef = styleProvider.ResolvePolarLineBorder(plineseries, seriesIndex, pointIndex, false, canCluster);
                Line line = styleProvider.ResolvePolarLinePointBorder(plineseries, seriesIndex, pointIndex, canCluster);
                Fill fill = styleProvider.ResolvePolarLinePointFill(plineseries, seriesIndex, pointIndex, canCluster);
                Marker marker = styleProvider.ResolvePolarLinePointMarker(plineseries, seriesIndex, pointIndex, canCluster);

                float midY = (y0 + y2) / 2;
                float midX = (x0 + x2) / 2;
                // The marker width is Size+1, or zero for NoMarker. As in the line branch, any
                // non-NoMarker marker must be a BuiltinMarker.
                float size = (marker is NoMarker) ? 0 : ((BuiltinMarker)marker).Size + 1;
                float markerX0 = midX - size / 2;
                x1 = midX + size / 2;

                ChartDrawingHelpers.DrawClippedLine(graphics, x0, midY, x2, midY, lineRef);
                ChartDrawingHelpers.FillMarker(graphics, markerX0, y0 + marginY, x1, y1, marker, fill);
                fill.ReleaseResources(fastRender);
            }
            else if (s is PolarAreaSeries)
            {
                PolarAreaSeries areaSeries = (PolarAreaSeries)s;
                // Polar areas draw a filled, outlined rectangle covering the whole box.
                Fill fill = styleProvider.ResolvePolarAreaFill(areaSeries, seriesIndex, pointIndex);
                Line line = styleProvider.ResolvePolarAreaBorder(areaSeries, seriesIndex, pointIndex);
                ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is RadarPointSeries)
            {
                // Radar points use the same eighth-inset marker box as the other point kinds.
                RadarPointSeries rpolar = (RadarPointSeries)s;
                Fill fill = styleProvider.ResolveRadarPointFill(rpolar, seriesIndex, pointIndex, canCluster);
                Line line = styleProvider.ResolveRadarPointBorder(rpolar, seriesIndex, pointIndex, canCluster);
                Marker marker = styleProvider.ResolveRadarPointMarker(rpolar, seriesIndex, pointIndex, canCluster);
                ChartDrawingHelpers.FillMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, fill);
                ChartDrawingHelpers.DrawMarker(graphics, x0 + marginX, y0 + marginY, x1, y1, marker, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is RadarLineSeries)
            {
                RadarLineSeries rlineseries = (RadarLineSeries)s;
                Line lineRef = styleProvider.ResolveRadarLineBorder(rlineseries, seriesIndex, pointIndex, false, canCluster);
                Line line = styleProvider.ResolveRadarLinePointBorder(rlineseries, seriesIndex, pointIndex, canCluster);
                Fill fill = styleProvider.ResolveRadarLinePointFill(rlineseries, seriesIndex, pointIndex, canCluster);
                Marker marker = styleProvider.ResolveRadarLinePointMarker(rlineseries, seriesIndex, pointIndex, canCluster);

                // Here the marker is centered on both axes as a size-by-size square, and y1 is
                // overwritten as well as x1. For example, a 0..16 box with Size 5 gives size 6 and
                // a marker spanning 5..11 both horizontally and vertically.
                float midY = (y0 + y2) / 2;
                float midX = (x0 + x2) / 2;
                float size = (marker is NoMarker) ? 0 : ((BuiltinMarker)marker).Size + 1;
                float markerX0 = midX - size / 2;
                x1 = midX + size / 2;
                float markerY0 = midY - size / 2;
                y1 = midY + size / 2;

                // The line is drawn first so the centered marker sits on top of it.
                ChartDrawingHelpers.DrawClippedLine(graphics, x0, midY, x2, midY, lineRef);
                ChartDrawingHelpers.FillMarker(graphics, markerX0, markerY0, x1, y1, marker, fill);
                ChartDrawingHelpers.DrawMarker(graphics, markerX0, markerY0, x1, y1, marker, line);
                fill.ReleaseResources(fastRender);
            }
            else if (s is RadarAreaSeries)
            {
                RadarAreaSeries areaSeries = (RadarAreaSeries)s;
                // Radar areas draw a filled, outlined rectangle covering the whole box.
                Fill fill = styleProvider.ResolveRadarAreaFill(areaSeries, seriesIndex, pointIndex);
                Line line = styleProvider.ResolveRadarAreaBorder(areaSeries, seriesIndex, pointIndex);
                ChartDrawingHelpers.FillRectShape(graphics, x0, y0, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(graphics, x0, y0, x2, y2, line);
                fill.ReleaseResources(fastRender);
            }
        }

        /// <summary>
        /// Converts the corner form from ComputePlotBounds into a RectangleF with a width and
        /// height. For example, corners (30,40) and (190,100) become X=30, Y=40, Width=160,
        /// Height=60.
        /// </summary>
        internal RectangleF GetPlotRectangle(Graphics graphics, RectangleF bounds, ChartModel model, PlotArea plotArea)
        {
            RectangleElement rect = ComputePlotBounds(graphics, bounds, model, plotArea);
            return new RectangleF(rect.LeftMargin, rect.TopMargin, rect.RightMargin - rect.LeftMargin, rect.BottomMargin - rect.TopMargin);
        }

        /// <summary>
        /// The plot area's Location and Size are fractions of bounds. For example, bounds
        /// (10,20,200,100) with Location (0.1,0.2) and Size (0.8,0.6) give x0=30, y0=40, x1=190,
        /// y1=100. The result is corner-based: left, top, right and bottom.
        /// </summary>
        private RectangleElement ComputePlotBounds(Graphics graphics, RectangleF bounds, ChartModel model, PlotArea plotArea)
        {
            float x0 = bounds.X + plotArea.Location.X * bounds.Width;
            float y0 = bounds.Y + plotArea.Location.Y * bounds.Height;
            float x1 = x0 + plotArea.Size.Width * bounds.Width;
            float y1 = y0 + plotArea.Size.Height * bounds.Height;
            return new RectangleElement(x0, y0, x1, y1);
        }

        /// <summary>
        /// Returns null when the computed rectangle is empty or inverted. Otherwise the handler for
        /// the plot-area type runs first. Only when it finds nothing and the point lies inside the
        /// rectangle does the plot area itself count as hit. Because the type checks are an else-if
        /// chain, the first matching plot-area type decides the handler.
        /// </summary>
        private HitTest HitTestPlotArea(Graphics graphics, RectangleF bounds, ChartModel model, PlotArea plotArea, float x, float y)
        {
            RectangleElement rect = ComputePlotBounds(graphics, bounds, model, plotArea);
            float x0 = rect.LeftMargin;
            float y0 = rect.TopMargin;
            float x1 = rect.RightMargin;
            float y1 = rect.BottomMargin;
            HitTest result = null;
            if (x0 < x1 && y0 < y1)
            {
                if (plotArea is YPlotArea)
                {
                    result = HitTestYPlotArea(graphics, bounds, model, (YPlotArea)plotArea, x, y);
                }
                else if (plotArea is XYPlotArea)
                {
                    result = HitTestXYPlot(graphics, bounds, model, (XYPlotArea)plotArea, x, y);
                }
                else if (plotArea is XYZPlotArea)
                {
                    result = GetHitTest(graphics, bounds, model, (XYZPlotArea)plotArea, x, y);
                }
                else if (plotArea is PiePlotArea)
                {
                    result = HitTestPie(graphics, bounds, model, (PiePlotArea)plotArea, x, y);
                }
                else if (plotArea is SunburstPlotArea)
                {
                    result = HitTestSunburst(graphics, bounds, model, (SunburstPlotArea)plotArea, x, y);
                }
                else if (plotArea is TreemapPlotArea)
                {
                    result = HitTestTreemap(graphics, bounds, model, (TreemapPlotArea)plotArea, x, y);
                }
                else if (plotArea is PolarPlotArea)
                {
                    result = HitTestPolar(graphics, bounds, model, (PolarPlotArea)plotArea, x, y);
                }
                else if (plotArea is RadarPlotArea)
                {
                    result = HitTestRadar(graphics, bounds, model, (RadarPlotArea)plotArea, x, y);
                }
                // This plot-area fallback makes a click on empty plot space still report the plot
                // area rather than nothing.
                if (result == null && ChartDrawingHelpers.IsPointInBounds(x, y, x0, y0, x1, y1))
                {
                    result = new PlotAreaHitTest(plotArea);
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the same empty-rectangle guard as hit testing, then draws through the handler
        /// for the plot-area type. Only the Y, sunburst and treemap kinds receive state, so only
        /// they can show highlight dimming.
        /// </summary>
        private void DrawPlotArea(Graphics graphics, RectangleF bounds, ChartModel model, PlotArea plotArea, ValueHolder state)
        {
            RectangleElement rect = ComputePlotBounds(graphics, bounds, model, plotArea);
            float x0 = rect.LeftMargin;
            float y0 = rect.TopMargin;
            float x1 = rect.RightMargin;
            float y1 = rect.BottomMargin;
            if (x0 < x1 && y0 < y1)
            {
                if (plotArea is YPlotArea)
                {
                    // This call is a DrawSeries overload taking bounds, the model and the plot
                    // area, not the single-symbol DrawSeries above.
                    DrawSeries(graphics, bounds, model, (YPlotArea)plotArea, state);
                }
                else if (plotArea is XYPlotArea)
                {
                    DrawXYPlot(graphics, bounds, model, (XYPlotArea)plotArea);
                }
                else if (plotArea is XYZPlotArea)
                {
                    PaintPlot(graphics, bounds, model, (XYZPlotArea)plotArea);
                }
                else if (plotArea is PiePlotArea)
                {
                    PaintPie(graphics, bounds, model, (PiePlotArea)plotArea);
                }
                else if (plotArea is SunburstPlotArea)
                {
                    PaintSunburst(graphics, bounds, model, (SunburstPlotArea)plotArea, state);
                }
                else if (plotArea is TreemapPlotArea)
                {
                    PaintTreemap(graphics, bounds, model, (TreemapPlotArea)plotArea, state);
                }
                else if (plotArea is PolarPlotArea)
                {
                    DrawPolar(graphics, bounds, model, (PolarPlotArea)plotArea);
                }
                else if (plotArea is RadarPlotArea)
                {
                    PaintRadar(graphics, bounds, model, (RadarPlotArea)plotArea);
                }
            }
        }
        

        /// <summary>
        /// Returns null when there are no Y axes. Otherwise axes are tested before series, so an
        /// axis hit always takes priority over a series underneath it.
        /// </summary>
        private HitTest HitTestYPlotArea(Graphics graphics, RectangleF bounds, ChartModel model, YPlotArea plotArea, float x, float y)
        {
            HitTest result = null;
            if (plotArea.YAxes.Count > 0)
            {
                // The layouts are later indexed in parallel with YAxes (busLocs[j] for YAxes[j]),
                // so the array must hold one entry per Y axis in the same order.
                PlotContext[] busLocs = CreateAxisLayouts(graphics, bounds, model, plotArea);

                #region Axes

                if (result == null)
                {
                    // For each layout, the index axis is tested first and then every value axis,
                    // and the first hit ends both loops.
                    for (int i = 0; i < busLocs.Length; i++)
                    {
                        PlotContext busLoc = busLocs[i];
                        result = HitTestIndexAxis(graphics, busLoc, plotArea, plotArea.XAxis, x, y);

                        if (result == null)
                        {
                            foreach (ValueAxis vAxis in plotArea.YAxes)
                            {
                                result = HitTestValueAxis(graphics, busLoc, plotArea, vAxis, x, y);
                                if (result != null)
                                {
                                    break;
                                }
                            }
                        }

                        if (result != null)
                        {
                            break;
                        }
                    }
                }
                #endregion

                #region Series
                // Series are walked in the reverse of the ZAxis setting. With three series and
                // Reverse false, the order is 2, 1, 0; with Reverse true it is 0, 1, 2. The loop
                // stops as soon as result is non-null.
                bool isReverse = plotArea.ZAxis.Reverse;
                int seriesIndex;
                for (int i = 0; result == null && i < plotArea.Series.Count; i++)
                {
                    // reverse drawing series.
                    seriesIndex = isReverse ? i : plotArea.Series.Count - 1 - i;
                    YSeries series = (YSeries)plotArea.Series[seriesIndex];

                    // When the picked series implements IChartDataHost, the loop switches to the
                    // series at position i. After a visible one is tested, the loop stops at the
                    // break below whether or not it hit. For example, with three series and
                    // Reverse false, i=0 first picks index 2; if that is IChartDataHost, Series[0]
                    // is tested instead.
                    bool isStacked = series is IChartDataHost;
                    if (isStacked)
                    {
                        seriesIndex = i;
                        series = (YSeries)plotArea.Series[seriesIndex];
                    }
                    if (GetSeriesVisible(series))
                    {
                        // Mixed series are tested through their member series. A histogram ends
                        // the series loop right after its test, even on a miss. Other mixed series
                        // let the loop continue while result is null.
                        if (series is IMixSeries)
                        {
                            if (series is HistogramSeries)
                            {
                                result = HitTestMixSeries(graphics, plotArea, busLocs, (IMixSeries)series, x, y);
                                break;
                            }
                            result = HitTestMixSeries(graphics, plotArea, busLocs, (IMixSeries)series, x, y);
                        }
                        else
                        {
                            // The series is tested only against the layout whose Y axis id matches
                            // its YAxisId. The final break ends the axis search at the first
                            // matching axis even when no series type below matches.
                            for (int j = 0; j < plotArea.YAxes.Count; j++)
                            {
                                if (series.YAxisId == plotArea.YAxes[j].AxisId)
                                {
                                    if (series is BarSeries)
                                    {
                                        result = HitTestBarSeries(graphics, busLocs[j], plotArea, (BarSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is ClusteredBarSeries)
                                    {
                                        result = HitTestClusteredBars(graphics, busLocs[j], plotArea, (ClusteredBarSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is StackedBarSeries)
                                    {
                                        result = HitTestStackedBars(graphics, busLocs[j], plotArea, (StackedBarSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is PointSeries)
                                    {
                                        result = HitTestPoints(graphics, busLocs[j], plotArea, (PointSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is StackedPointSeries)
                                    {
                                        result = HitTestStackedPoints(graphics, busLocs[j], plotArea, (StackedPointSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is LineSeries)
                                    {
                                        result = HitTest2(graphics, busLocs[j], plotArea, (LineSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is StackedLineSeries)
                                    {
                                        result = HitTestStackedLine(graphics, busLocs[j], plotArea, (StackedLineSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is AreaSeries)
                                    {
                                        result = HitTestArea(graphics, busLocs[j], plotArea, (AreaSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is StackedAreaSeries)
                                    {
                                        result = HitTestStackedArea(graphics, busLocs[j], plotArea, (StackedAreaSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is HighLowCloseSeries)
                                    {
                                        result = HitTestHighLowClose(graphics, busLocs[j], plotArea, (HighLowCloseSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is OpenHighLowCloseSeries)
                                    {
                                        result = HitTestOhlc(graphics, busLocs[j], plotArea, (OpenHighLowCloseSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is CandlestickSeries)
                                    {
                                        result = HitTestCandlestick(graphics, busLocs[j], plotArea, (CandlestickSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is HighLowBarSeries)
                                    {
                                        result = HitTestHighLowBar(graphics, busLocs[j], plotArea, (HighLowBarSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is HighLowAreaSeries)
                                    {
                                        result = HitTestHighLow(graphics, busLocs[j], plotArea, (HighLowAreaSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    else if (series is WaterfallSeries)
                                    {
                                        result = HitTestWaterfall(graphics, busLocs[j], plotArea, (WaterfallSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    if (series is BoxWhiskerSeries)
                                    {
                                        result = HitTestBoxWhisker(graphics, busLocs[j], plotArea, (BoxWhiskerSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    if (series is ClusteredBoxWhiskerSeries)
                                    {
                                        result = HitTestBoxWhiskerSeries(graphics, busLocs[j], plotArea, (ClusteredBoxWhiskerSeries)series, seriesIndex, x, y);
                                        break;
                                    }
                                    break;
                                }
                            }
                        }
                        // Stacked series end the series loop here after the first visible one is
                        // tested.
                        if (isStacked)
                        {

                            break;
                        }
                    }
                }
                #endregion
            }
            return result;
        }

        /// <summary>
        /// Members are tested in two passes, all line members first and then all bar members, so a
        /// line drawn over a bar wins the hit. Each member finds its layout through FindAxisIndex
        /// and is skipped when that index is -1 or past the end of busLocs. The mixed series is
        /// passed as the parent when it is itself a Series, along with the member's position in its
        /// list. The first non-null result is returned at once, and null is returned when nothing
        /// hits.
        /// </summary>
        private HitTest HitTestMixSeries(Graphics graphics, YPlotArea plotArea, PlotContext[] busLocs, IMixSeries mixSeries, float x, float y)
        {
            HitTest result = null;

            foreach (Series series in mixSeries.Series)
            {
                int index = FindAxisIndex(plotArea.YAxes, ((YSeries)series).YAxisId);
                if (series is LineSeries && index > -1 && index < busLocs.Length)
                {
                    result = HitTestCore(graphics, busLocs[index], plotArea, (LineSeries)series, mixSeries is Series ? mixSeries as Series : null, mixSeries.Series.IndexOf(series), x, y);
                }
                if (result != null)
                {
                    return result;
                }
            }
            foreach (Series series in mixSeries.Series)
            {
                int index = FindAxisIndex(plotArea.YAxes, ((YSeries)series).YAxisId);
                if (series is BarSeries && index > -1 && index < busLocs.Length)
                {
                    result = HitTestBarSeries(graphics, busLocs[index], plotArea, (BarSeries)series, mixSeries is Series ? mixSeries as Series : null, mixSeries.Series.IndexOf(series), x, y);
                }
                if (result != null)
                {
                    return result;
                }
            }
            return result;
        }
    }
}
