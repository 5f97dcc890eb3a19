/*
 * Lays out, paints and hit-tests a two-dimensional chart inside a given rectangle. Painting saves
 * the graphics state and clips to the rectangle. It then fills the background from the
 * ChartStyleResolver and draws plot areas, legend areas and label areas in that order. Hit testing
 * walks the same three collections in the reverse order, label areas first and each collection
 * from last to first, and returns the first hit. Legend and label geometry is not stored:
 * painting, hit testing and the rectangle queries each recompute it with the same layout helpers.
 * The lineScale value and the AntiAlias flag are shared state handed to every helper renderer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Linq;

namespace FarPoint.Win.Chart
{
    /// <summary>
    /// Renderer of 2D chards.
    /// </summary>
    public partial class Chart2DRenderer : ChartRenderer

    {
        /// <summary>
        /// Created once in the constructor and shared by every paint, layout and hit-test call. It
        /// resolves fills, borders and fonts for the model's parts.
        /// </summary>
        private ChartStyleResolver styleProvider;
        private bool fastRender;
        /// <summary>
        /// TitleBounds reads and writes lineScale. Any value other than 1 scales the legend font,
        /// and the value is also handed to label renderers as FontScale.
        /// </summary>
        internal float TitleBounds { get { return lineScale; } set { lineScale = value; } }
        /// <summary>
        /// Setting AntiAlias also pushes the value into styleProvider.Dimmed, so both always hold
        /// the same flag. The getter returns fastRender.
        /// </summary>
        internal bool AntiAlias { get { return fastRender; } set { fastRender =  value;  if ( styleProvider != null ) { styleProvider.Dimmed = value;} } }
        
        /// <summary>
        /// Defaults to 1, which leaves legend fonts unscaled and avoids creating a font that has to
        /// be disposed.
        /// </summary>
        private float lineScale = 1.0f;
        private const int defaultGap = 8;
        
        /// <summary>
        /// Creates a new 2D chart renderer.
        /// </summary>
        public Chart2DRenderer()
        {
            // Every other method dereferences styleProvider, so it must exist from construction
            // on.
            styleProvider = new ChartStyleResolver();
        }
        
        /// <summary>
        /// Tests whether the given point is in one of the subparts of the chart model on the proviede chart rectangle.
        /// </summary>
        /// <param name="g">The graphics to render to.</param>
        /// <param name="rectangle">The rectangle of the chart.</param>
        /// <param name="model">The chart model to render.</param>
        /// <param name="x">The x coordinate of the point to test.</param>
        /// <param name="y">The y coordinate of the point to test.</param>
        /// <returns>The first hit test object found or null if no subpart contains the given point.</returns>
        public override HitTest HitTest(Graphics g, RectangleF rectangle, ChartModel model, float x, float y)
        {
            // Stays null when nothing is hit, and the caller receives that null.
            HitTest hitTest = null;

            // Iterates from the last label area to the first. The hitTest == null condition ends
            // this loop and skips the legend and plot loops as soon as any area reports a hit.
            // Label areas are tested first because PaintAllAreas draws them last, on top of the
            // other areas.
            for (int i = model.LabelAreas.Count - 1; hitTest == null && i >= 0; i--)
            {
                LabelArea labelArea = model.LabelAreas[i];
                // The label layout is recomputed here with the same renderer settings that
                // PaintLabelArea uses, so the tested shape matches the drawn one.
                hitTest = HitTestLabelArea(g, rectangle, labelArea, x, y);
            }
            // Legends are only reached when no label area was hit, again searching from the last
            // legend to the first.
            for (int i = model.LegendAreas.Count - 1; hitTest == null && i >= 0; i--)
            {
                LegendArea legendArea = model.LegendAreas[i];
                hitTest = HitTestLegendArea(g, rectangle, model, legendArea, x, y);
            }
            // Plot areas come last because they are painted first and sit beneath legends and
            // labels.
            for (int i = model.PlotAreas.Count - 1; hitTest == null && i >= 0; i--)
            {
                PlotArea plotArea = model.PlotAreas[i];
                hitTest = HitTestPlotArea(g, rectangle, model, plotArea, x, y);
            }
            return hitTest;

        }
        
        /// <summary>
        /// Renders the given chart model to the provided graphics and rectangle.
        /// </summary>
        /// <param name="g">The graphics to render to.</param>
        /// <param name="rectangle">The rectangle of the chart to render on.</param>
        /// <param name="model">The model to render.</param>
        public override void Paint(System.Drawing.Graphics g, System.Drawing.RectangleF rectangle, ChartModel model)
        {
             // A holder with a null value means the SeriesInfo check in PaintWaterfallSeries never
             // matches, so nothing is drawn dimmed.
             PaintAllAreas(g, rectangle, model, new ValueHolder(null));
        }

        
        /// <summary>
        /// Renders the given chart model to the provided graphics and rectangle.
        /// </summary>
        /// <param name="g">The graphics to render to.</param>
        /// <param name="m">The rectangle of the chart to render on.</param>
        /// <param name="model">The model to render.</param>
        /// <param name="series2">specifies series2</param>
        internal void PaintAllAreas(System.Drawing.Graphics g, System.Drawing.RectangleF m, ChartModel model, ValueHolder series2)
        {
            // Records the chart rectangle in the inherited Area property before any drawing
            // starts.
            this.Area = m;
            
            float scaleFactor = 1.0f;

            // Saves the clip and smoothing settings so that IntersectClip and the AntiAlias mode
            // below stay local to this call. They are restored at the end.
            System.Drawing.Drawing2D.GraphicsState gs = g.Save();
            g.IntersectClip(m);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            
            // The background rectangle is widened by half a unit on each side. For example, m =
            // (10, 20, 100, 50) gives (9.5, 19.5, 101, 51). The clip set above still limits the
            // fill to m.
            PaintBackground(g,new System.Drawing.RectangleF(m.X - 0.5f, m.Y -0.5f, m.Width + 1.0f, m.Height + 1.0f), model);

            // The drawing order sets the stacking: plots at the bottom, then legends, then labels
            // on top. HitTest relies on this order in reverse.
            foreach (PlotArea a in model.PlotAreas)
            {
                DrawPlotArea(g, m, model, a, series2);
            }
            // Each legend gets a fixed scale factor of 1 together with the same holder, so legend
            // markers can be dimmed like the series they stand for.
            foreach (LegendArea b in model.LegendAreas)
            {
                PaintLegendArea(g, m, model, b, scaleFactor, series2);
            }
            foreach (LabelArea c in model.LabelAreas)
            {
                PaintLabelArea(g, m, c);
            }

            // Undoes the clip and smoothing changes made above.
            g.Restore(gs);

        }
        
        /// <summary>
        /// Converts the rectangle to corner coordinates because FillRectShape takes two opposite
        /// corners rather than a position and size.
        /// </summary>
        private void PaintBackground(System.Drawing.Graphics g, System.Drawing.RectangleF rectangle, ChartModel model)
        {
            Fill fill = styleProvider.ResolveChartFill(model);

            float x1 = rectangle.X;
            float y1 = rectangle.Y;
            float x2 = rectangle.X + rectangle.Width;
            float y2 = rectangle.Y + rectangle.Height;

            ChartDrawingHelpers.FillRectShape(g, x1,y1,x2,y2, fill);
        }

        /// <summary>
        /// Builds a fresh LabelAreaRenderer with the same IsActive and FontScale values that
        /// PaintLabelArea uses. GetLabelAreaRectangle and HitTestLabelArea therefore measure the
        /// same geometry that gets drawn.
        /// </summary>
        private PaddedTextShape LayoutLabelArea(System.Drawing.Graphics g, System.Drawing.RectangleF rectangle, LabelArea labelArea, float scaleFactor)
        {
            LabelAreaRenderer helper = new LabelAreaRenderer(labelArea, false);
                helper.IsActive = this.AntiAlias;
                helper.FontScale = this.lineScale;
            return helper.CalculateLabelLayout(g, rectangle, styleProvider, scaleFactor);


        }

        /// <summary>
        /// Every visibility test in the legend layout goes through this virtual, so a subclass can
        /// change which series and child series get legend entries.
        /// </summary>
        protected virtual bool GetSeriesVisible(Series series)
        {
            // The base behavior simply reports the series' own Visible flag.
            return series.Visible;
        }
        
        /// <summary>
        /// Gets the rectangel of the label area with the provided label area index.
        /// </summary>
        /// <param name="g">The graphics to render to. Will be used for measuring text.</param>
        /// <param name="chartRectangle">The rectangle covering all the chart.</param>
        /// <param name="chartModel">The chart model to render.</param>
        /// <param name="labelAreaIndex">The index of the requested label area.</param>
        /// <returns>The rectangle of the requested label area.</returns>
        public override RectangleF GetLabelAreaRectangle(Graphics g, RectangleF chartRectangle, ChartModel chartModel, int labelAreaIndex)
        {
            // Scale 1 matches the factor used by HitTestLabelArea and PaintLabelArea.
            float scaleFactor = 1.0f;
            /* Determine bounds rectangle */
            PaddedTextShape labelRectangles = this.LayoutLabelArea(g, chartRectangle, chartModel.LabelAreas[labelAreaIndex], scaleFactor);
            // The four margins are absolute edge coordinates, not insets. For example, left 10,
            // top 5, right 110 and bottom 25 give the rectangle (10, 5, 100, 20).
            float x1 = labelRectangles.LeftMargin;
            float y1 = labelRectangles.TopMargin;
            float x2 = labelRectangles.RightMargin;
            float y2 = labelRectangles.BottomMargin;
            return new RectangleF(x1, y1, x2 - x1, y2 - y1);
        }
        
        /// <summary>
        /// Gets the rectangel of the label area with the provided label area index.
        /// </summary>
        /// <param name="g">The graphics to render to. Will be used for measuring text.</param>
        /// <param name="plotArea">The chartModel to render.</param>
        /// <param name="title">axis title.</param>
        /// <param name="titleTextFont">axis title text font.</param>
        /// <param name="titleTextDirection">axis title text direction.</param>
        /// <param name="titleRotationAngle">axis title text rotation angle.</param>
        /// <returns>The rectangle of the requested label area.</returns>
        public override SizeF GetAxisTitleSize(Graphics g, PlotArea plotArea, string title, Font titleTextFont, TextDirection titleTextDirection, int titleRotationAngle)
        {
            // Measures the title with a LabelTextRenderer that carries the current AntiAlias
            // setting. The plotArea argument plays no part in the result.
            LabelTextRenderer helper = new LabelTextRenderer(false);
            helper.IsActive = this.AntiAlias;
            SizeF titleSize = SizeF.Empty;
            // A null font falls back to Arial at size 9, so a caller can measure a title without
            // resolving a font first.
            if (titleTextFont == null)
            {
                titleTextFont = new System.Drawing.Font("Arial", 9);
            }
            // The direction and rotation angle are passed through, so the returned size reflects
            // how the text is oriented.
            titleSize = helper.MeasureTextWithGraphics(g, title, titleTextFont, titleTextDirection, titleRotationAngle);
            return titleSize;
        }
        
        private HitTest HitTestLabelArea(System.Drawing.Graphics g, System.Drawing.RectangleF rectangle, LabelArea labelArea, float x, float y)
        {
            // Must stay equal to the factor PaintLabelArea uses, or the hit shape and the drawn
            // label would differ.
            float scaleFactor = 1.0f;

            PaddedTextShape labelRectangles = this.LayoutLabelArea(g, rectangle, labelArea, scaleFactor);
            float labelAreaX1 = labelRectangles.LeftMargin;
            float labelAreaX2 = labelRectangles.RightMargin;
            float labelAreaY1 = labelRectangles.TopMargin;
            float labelAreaY2 = labelRectangles.BottomMargin;

            // Any LineCount other than 0, 90 or -90 sends the label to the polygon test below.
            // Those three values fall through to a plain axis-aligned bounds check.
            if (labelRectangles.LineCount != 0.0f && labelRectangles.LineCount != 90.0f && labelRectangles.LineCount != -90.0f)
            {
                // OffsetPoints maps the margin rectangle to the corner points of the polygon that
                // is tested.
                PointF[] lp = labelRectangles.OffsetPoints(new RectangleF(labelAreaX1, labelAreaY1, labelAreaX2 - labelAreaX1, labelAreaY2 - labelAreaY1));
                // The type array has one Start entry followed by three Line entries, so the path
                // is a four-point polygon. GraphicsPath needs one type per point.
                GraphicsPath path = new GraphicsPath(lp, new byte[] { (byte)PathPointType.Start, (byte)PathPointType.Line, (byte)PathPointType.Line, (byte)PathPointType.Line });
                bool isVisible = path.IsVisible(x, y);
                // The path is disposed before returning, whichever way the test goes.
                path.Dispose();
                if (isVisible)
                {
                    return new LabelAreaHitTest(labelArea);
                }
            }
            else if (ChartDrawingHelpers.IsPointInBounds( x, y, labelAreaX1, labelAreaY1, labelAreaX2, labelAreaY2))
            {
                return new LabelAreaHitTest(labelArea);
            }
            return null;
        }
        
        /// <summary>
        /// Draws with the same renderer setup as LayoutLabelArea (not active-only, current
        /// AntiAlias and lineScale, scale 1), which keeps painting and hit testing in step.
        /// </summary>
        private void PaintLabelArea(System.Drawing.Graphics g, System.Drawing.RectangleF rectangle, LabelArea labelArea)
        {
            float scaleFactor = 1.0f;
            LabelAreaRenderer helper = new LabelAreaRenderer(labelArea, false);
            helper.IsActive = this.AntiAlias;
            helper.FontScale = this.lineScale;
            helper.DrawLabel(g, rectangle, styleProvider, scaleFactor);

        }
        
        /// <summary>
        /// Builds the legend entries for one legend area and positions them. It collects one
        /// SeriesHitItem per visible series, child series or data point whose LegendAreaId matches
        /// this legend, in plot-area order. It then measures all entries, stacks them vertically or
        /// horizontally, and places the whole block using the legend's Location and Alignment. Item
        /// bounds are relative to the legend's top-left corner. The legend's absolute edges are
        /// returned in OffsetX, OffsetY, ScaleX and ScaleY.
        /// </summary>
        private HitTester LayoutLegendArea(System.Drawing.Graphics g, System.Drawing.RectangleF rectangle, ChartModel model, LegendArea legendArea, float scaleFactor)
        {
            HitTester helper = new HitTester();
            Font txtFont = styleProvider.ResolveLegendAreaTextFont(legendArea);
            bool isVertical = legendArea.Vertical;
            bool isFontCreated = false;
            // A scaled font is a new instance owned by this method, so isFontCreated marks it for
            // disposal before returning.
            if (TitleBounds != 1.0f)
            {
                txtFont = ChartDrawingHelpers.ScaleFont(txtFont, (TitleBounds));
                isFontCreated = true;
            }
            // layoutVertical fixes the stacking direction of the entries. isVertical, which the
            // series loop may change, only decides whether entries are inserted at the front,
            // which reverses their order, or appended.
            bool layoutVertical = legendArea.Vertical;
            for (int i = 0; i < model.PlotAreas.Count; i++)
            {
                PlotArea plotArea = model.PlotAreas[i];
                int sci = plotArea.Series.Count;
                bool sucm = false;
                // When the first series of a plot area is an IChartDataHost, sucm is set. The
                // first matching series then sets hPlot, and that ends the j loop, so that plot
                // area contributes only one series.
                if (plotArea.Series.Count > 0 && plotArea.Series[0] is IChartDataHost)
                {
                    sucm = true;
                }
                bool hPlot = false;
                for (int j = 0; j < sci && !hPlot; j++)
                {
                    Series series = plotArea.Series[j];
                    // Waterfall series skip the orientation logic and are handled in the else
                    // branch below.
                    if (!(series is WaterfallSeries))
                    {
                        // Reversed order stays on only while every series seen so far is a stacked
                        // area, bar, line or point series. Once false, it stays false except for
                        // the bar rule below.
                        isVertical = isVertical && (series is StackedAreaSeries ||
                        series is StackedBarSeries ||
                        series is StackedLineSeries ||
                        series is StackedPointSeries);
                        // YPlotArea flip
                        if (plotArea is YPlotArea && isVertical)
                            isVertical &= ((YPlotArea)plotArea).Vertical;
                        // For a vertical legend, a bar or clustered bar series in a YPlotArea sets
                        // isVertical to the opposite of that plot area's Vertical flag.
                        if (!isVertical && legendArea.Vertical)
                        {
                            if (series is ClusteredBarSeries || series is BarSeries)
                            {
                                if (plotArea is YPlotArea)
                                    isVertical = !((YPlotArea)plotArea).Vertical;
                            }
                        }
                        // Hidden series and series bound to another legend area add no entries.
                        if (GetSeriesVisible(series))
                        {
                            if (series.LegendAreaId == legendArea.LegendAreaId)
                            {
                                if (sucm)
                                {
                                    hPlot = true;
                                }
                                
                                IList<Series> series2 = null;
                                // A composite series is expanded into its child series. Each
                                // visible child yields its own entry, indexed by plot area i,
                                // series j and child k.
                                if (series is ICompositeSeries)
                                {
                                    series2 = ((ICompositeSeries)series).Series;
                                    for (int k = 0; k < series2.Count; k++)
                                    {
                                        Series series3 = series2[k];
                                        if (GetSeriesVisible(series3))
                                        {
                                            // flag2 lets pie and radar area parents use per-point
                                            // entries even when the plot area does not vary colors
                                            // across multiple series.
                                            bool flag2 = ((series is PieSeries) ||
                                                (series is RadarAreaSeries));
                                            if (ChartHelpers.GetVaryColors(series3))
                                            {
                                                if (plotArea.VaryColorMultiSeries || flag2
                                                    || series2.Count < 2)
                                                {
                                                    // Per-point entries are produced only for the first
                                                    // child of the first series (j == 0 and k == 0). Any
                                                    // other child that qualifies for vary-colors is
                                                    // skipped entirely.
                                                    if (j != 0 || k != 0)
                                                        continue;

                                                    // One entry for each data point l of the child
                                                    // series.
                                                    for (int l = 0; l < series3.Count; l++)
                                                    {
                                                        if (isVertical)
                                                            helper.Items.Insert(0, new SeriesHitItem(series3, i, j, k, l));
                                                        else
                                                            helper.Items.Add(new SeriesHitItem(series3, i, j, k, l));
                                                    }
                                                    continue;
                                                }
                                            }

                                            // A child without per-point entries gets a single
                                            // entry for the whole child.
                                            if (isVertical)
                                                helper.Items.Insert(0, new SeriesHitItem(series3, i, j, k));
                                            else
                                                helper.Items.Add(new SeriesHitItem(series3, i, j, k));
                                        }
                                    }
                                }
                                else
                                {
                                    // Pie, radar area, sunburst and treemap series may use
                                    // per-point entries regardless of how many series the plot
                                    // area holds.
                                    bool ignoresNullValues = series is PieSeries || series is RadarAreaSeries || series is SunburstSeries || series is TreemapSeries;
                                    if (ChartHelpers.GetVaryColors(series))
                                    {
                                        if (plotArea.VaryColorMultiSeries || ignoresNullValues ||
                                            plotArea.Series.Count < 2)
                                        {
                                            // Hierarchical data hosts always end the j loop
                                            // through hPlot. Sunburst and treemap add one entry
                                            // per index in TreeData.PointIndexes. Any other
                                            // IChartDataHost adds nothing here.
                                            if (series is IChartDataHost && series.Visible)
                                            {
                                                hPlot = true;
                                                if (series is SunburstSeries)
                                                {
                                                    SunburstSeries sunBurstSeries = series as SunburstSeries;
                                                    for (int l = 0; l < sunBurstSeries.TreeData.PointIndexes.Count; l++)
                                                    {
                                                        if (isVertical)
                                                            helper.Items.Insert(0, new SeriesHitItem(series, i, -1, j, sunBurstSeries.TreeData.PointIndexes[l]));
                                                        else
                                                            helper.Items.Add(new SeriesHitItem(series, i, -1, j, sunBurstSeries.TreeData.PointIndexes[l]));
                                                    }
                                                }
                                                else if (series is TreemapSeries)
                                                {
                                                    TreemapSeries treeMapSeries = series as TreemapSeries;
                                                    for (int l = 0; l < treeMapSeries.TreeData.PointIndexes.Count; l++)
                                                    {
                                                        if (isVertical)
                                                            helper.Items.Insert(0, new SeriesHitItem(series, i, -1, j, treeMapSeries.TreeData.PointIndexes[l]));
                                                        else
                                                            helper.Items.Add(new SeriesHitItem(series, i, -1, j, treeMapSeries.TreeData.PointIndexes[l]));
                                                    }
                                                }
                                                continue;
                                            }

                                            // Ordinary vary-colors series produce per-point
                                            // entries only when they are the first series in the
                                            // plot area.
                                            if (j != 0)
                                                continue;

                                            // -1 in the child position marks the entry as a
                                            // non-composite series, with j and the point index l
                                            // after it.
                                            for (int l = 0; l < series.Count; l++)
                                            {
                                                if (isVertical)
                                                    helper.Items.Insert(0, new SeriesHitItem(series, i, -1, j, l));
                                                else
                                                    helper.Items.Add(new SeriesHitItem(series, i, -1, j, l));
                                            }
                                            continue;
                                        }
                                    }

                                    // Default case: a single entry for the whole series.
                                    if (isVertical)
                                        helper.Items.Insert(0, new SeriesHitItem(series, i, -1, j));
                                    else
                                        helper.Items.Add(new SeriesHitItem(series, i, -1, j));
                                }
                                
                            }
                        }
                    }
                    else
                    {
                        if (GetSeriesVisible(series))
                        {
                            if (series.LegendAreaId == legendArea.LegendAreaId)
                            {
                                if (sucm)
                                {
                                    hPlot = true;
                                }
                                
                                // A waterfall series always produces exactly three text entries,
                                // built from the values 1, -1 and 0 in that order. They are
                                // appended whatever the orientation.
                                int[] wd = new[] { 1, -1, 0 };
                                
                                for (int k = 0; k < wd.Length; k++)
                                {
                                    helper.Items.Add(new SeriesTextHitItem(series, wd[k]));
                                }
                            }
                        }
                    }

                }
                
            }
            // Padding and the inter-item spacing are multiplied by scaleFactor and converted with
            // ToPointsX/ToPointsY before use.
            PaddingF padding = legendArea.Padding;
            float paddingLeft = ChartDrawingHelpers.ToPointsX(g, padding.Left * scaleFactor);
            float paddingTop = ChartDrawingHelpers.ToPointsY(g, padding.Top * scaleFactor);
            float paddingRight = ChartDrawingHelpers.ToPointsX(g, padding.Right * scaleFactor);
            float paddingBottom = ChartDrawingHelpers.ToPointsY(g, padding.Bottom * scaleFactor);
            // The gap between entries is 3 units before conversion.
            float spaceX = ChartDrawingHelpers.ToPointsX(g, 3f * scaleFactor);
            float spaceY = ChartDrawingHelpers.ToPointsY(g, 3f * scaleFactor);
            // The marker is a square whose side equals the legend font's size in points.
            float markerWidth = ChartDrawingHelpers.ToPointsX(g, txtFont.SizeInPoints * scaleFactor);
            float markerHeight = ChartDrawingHelpers.ToPointsY(g, txtFont.SizeInPoints * scaleFactor);

            float width = 0.0f;
            float height = 0.0f;
            // Keeps the base marker width so that each measured item starts from it before any
            // widening for line series.
            float markerWidth2 = markerWidth;
            bool hasArrows = false;
            int largestArrowSize = 0;
            for (int xd = 0; xd < helper.Items.Count; xd++)
            {
                markerWidth = markerWidth2;
                SeriesHitItem seriesInfo = helper.Items[xd];
                // Text is measured with the possibly scaled font, so the entry widths follow
                // lineScale.
                SizeF textSize = ChartDrawingHelpers.MeasureTextScaled(g, seriesInfo.DisplayText, txtFont, scaleFactor);
                // Line-type series need a wider marker for a line sample, so markerWidth grows
                // below.
                if (seriesInfo.Series is LineSeries || seriesInfo.Series is XYLineSeries || seriesInfo.Series is RadarLineSeries || seriesInfo.Series is PolarLineSeries)
                {
                    EnhancedSolidLine line = null;
                    if (seriesInfo.Series is LineSeries)
                    {
                        // LineBorders is indexed with xd, the entry's position in the legend, and
                        // only when xd lies within that list. A LineBorder that is an
                        // EnhancedSolidLine takes precedence.
                        if (((LineSeries)seriesInfo.Series).LineBorder is EnhancedSolidLine || (((LineSeries)seriesInfo.Series).LineBorders.Count > 0 && xd < ((LineSeries)seriesInfo.Series).LineBorders.Count && ((LineSeries)seriesInfo.Series).LineBorders[xd] is EnhancedSolidLine))
                        {
                            if (seriesInfo.Series is LineSeries && ((LineSeries)seriesInfo.Series).LineBorder is EnhancedSolidLine)
                            {
                                line = (EnhancedSolidLine)((LineSeries)seriesInfo.Series).LineBorder;
                            }
                            else
                            {
                                line = (EnhancedSolidLine)((LineSeries)seriesInfo.Series).LineBorders[xd];
                            }
                        }
                    }
                    if (seriesInfo.Series is XYLineSeries)
                    {
                        if (((XYLineSeries)seriesInfo.Series).LineBorder is EnhancedSolidLine || (((XYLineSeries)seriesInfo.Series).LineBorders.Count > 0 && xd < ((XYLineSeries)seriesInfo.Series).LineBorders.Count && ((XYLineSeries)seriesInfo.Series).LineBorders[xd] is EnhancedSolidLine))
                        {
                            if (seriesInfo.Series is XYLineSeries && ((XYLineSeries)seriesInfo.Series).LineBorder is EnhancedSolidLine)
                            {
                                line = (EnhancedSolidLine)((XYLineSeries)seriesInfo.Series).LineBorder;
                            }
                            else
                            {
                                line = (EnhancedSolidLine)((XYLineSeries)seriesInfo.Series).LineBorders[xd];
                            }
                        }
                    }
                    if (seriesInfo.Series is RadarLineSeries)
                    {
                        if (((RadarLineSeries)seriesInfo.Series).LineBorder is EnhancedSolidLine || (((RadarLineSeries)seriesInfo.Series).LineBorders.Count > 0 && xd < ((RadarLineSeries)seriesInfo.Series).LineBorders.Count && ((RadarLineSeries)seriesInfo.Series).LineBorders[xd] is EnhancedSolidLine))
                        {
                            if (seriesInfo.Series is RadarLineSeries && ((RadarLineSeries)seriesInfo.Series).LineBorder is EnhancedSolidLine)
                            {
                                line = (EnhancedSolidLine)((RadarLineSeries)seriesInfo.Series).LineBorder;
                            }
                            else
                            {
                                line = (EnhancedSolidLine)((RadarLineSeries)seriesInfo.Series).LineBorders[xd];
                            }
                        }
                    }

                    if (seriesInfo.Series is PolarLineSeries)
                    {
                        if (((PolarLineSeries)seriesInfo.Series).LineBorder is EnhancedSolidLine || (((PolarLineSeries)seriesInfo.Series).LineBorders.Count > 0 && xd < ((PolarLineSeries)seriesInfo.Series).LineBorders.Count && ((PolarLineSeries)seriesInfo.Series).LineBorders[xd] is EnhancedSolidLine))
                        {
                            if (seriesInfo.Series is PolarLineSeries && ((PolarLineSeries)seriesInfo.Series).LineBorder is EnhancedSolidLine)
                            {
                                line = (EnhancedSolidLine)((PolarLineSeries)seriesInfo.Series).LineBorder;
                            }
                            else
                            {
                                line = (EnhancedSolidLine)((PolarLineSeries)seriesInfo.Series).LineBorders[xd];
                            }
                        }
                    }

                    // Only a non-solid EnhancedSolidLine with an arrow at either end counts toward
                    // the arrow allowance.
                    if (line != null && line.DashType != DashType.Solid)
                    {
                        if (line.BeginArrowType != ArrowType.NoArrow || line.EndArrowType != ArrowType.NoArrow)
                        {
                            hasArrows = true;
                            // largestArrowSize keeps the biggest begin or end arrow size seen
                            // across all measured entries.
                            largestArrowSize = Math.Max(largestArrowSize, Math.Max(line.EndArrowSize, line.BeginArrowSize));
                        }
                    }
                    // hasArrows is never reset within the loop. Once one entry sets it, every
                    // later line-type entry is widened by 31 plus the largest arrow size instead
                    // of 16.
                    if (hasArrows)
                    {
                        markerWidth += 31 + largestArrowSize;
                    }
                    else
                    {
                        markerWidth += 16.0f;
                    }
                }
                // width and height hold the widest entry and the tallest entry. Vertical stacking
                // uses both, and horizontal layout uses the height.
                float itemWidth = markerWidth + textSize.Width;
                float itemHeight = Math.Max(markerHeight, textSize.Height);
                width = Math.Max(width, itemWidth);
                height = Math.Max(height, itemHeight);
            }
            // Positions start inside the padding and are relative to the legend's top-left corner.
            float iX = paddingLeft;
            float iY = paddingTop;
            // position the markers
            for (int xd = 0; xd < helper.Items.Count; xd++)
            {
                SeriesHitItem seriesInfo = helper.Items[xd];
                SizeF textSize = ChartDrawingHelpers.MeasureTextScaled(g, seriesInfo.DisplayText, txtFont, scaleFactor);
                // markerWidth here is the value left by the last pass of the measuring loop. It is
                // the same for every entry.
                float itemWidth = markerWidth + textSize.Width;
                float itemHeight = Math.Max(markerHeight, textSize.Height);
                // begin positions
                float bmrx = iX;
                float bmry = iY;
                // text positions
                float txbx = iX + markerWidth;
                float txby = iY;
                // With arrows, the marker box drops the arrow allowance and 7 more units. For
                // example, markerWidth 50 and arrow size 6 give a box 37 wide.
                if (hasArrows)
                {
                    seriesInfo.Bounds = new RectangleF(bmrx, bmry, markerWidth - largestArrowSize - 7, markerHeight);
                }
                else
                {
                    seriesInfo.Bounds = new RectangleF(bmrx, bmry, markerWidth, markerHeight);
                }
                // The label box starts just after the marker width at the same y coordinate and
                // uses the measured text size.
                seriesInfo.LabelBounds = new RectangleF(txbx, txby, textSize.Width, textSize.Height);
                // update xy for new position
                
                if (layoutVertical)
                {
                    // Vertical stacking advances by the tallest entry's height, so all rows have
                    // equal pitch.
                    iY += height + spaceY;
                }
                else
                {
                    // Horizontal layout advances by each entry's own width.
                    iX += itemWidth + spaceX;
                }
            }
            // Removes the gap added after the last entry. An empty legend has nothing to remove.
            if (0 < helper.Items.Count)
            {
                if (layoutVertical)
                {
                    iY -= spaceX; // trailing space
                }
                else
                {
                    iX -= spaceY;
                }
            }
            // determine full size and position
            float w = iX + (layoutVertical ? width : 0f) + paddingRight;
            float h = iY + (layoutVertical ? 0f : height) + paddingBottom;
            float ax = legendArea.Location.X;
            float ay = legendArea.Location.Y;
            float alignX = legendArea.AlignmentX;
            float alignY = legendArea.AlignmentY;
            // Location selects a fraction of the chart and Alignment a fraction of the legend that
            // is pinned to it. For example, chart X 0, width 400, Location.X 1, AlignmentX 1 and w
            // 80 give x1 = 320, so the legend's right edge touches 400.
            float x1 = rectangle.X + ax * rectangle.Width - alignX * w;
            float y1 = rectangle.Y + ay * rectangle.Height - alignY * h;
            // Despite their names, OffsetX/OffsetY carry the left and top edges, and ScaleX/ScaleY
            // carry the right and bottom edges.
            helper.OffsetX = x1; 
            helper.ScaleX = x1 + w;
            helper.OffsetY = y1; 
            helper.ScaleY = y1 + h;
            if (isFontCreated)
            {
                // Disposes only the scaled copy. The font resolved from styleProvider is left
                // alone.
                txtFont.Dispose();
            }
            return helper;
        }
        
        /// <summary>
        /// Gets the rectangel of the legend area with the provided legend area index.
        /// </summary>
        /// <param name="g">The graphics to render to. Will be used for measuring text.</param>
        /// <param name="chartRectangle">The rectangle covering all the chart.</param>
        /// <param name="chartModel">The chart model to render.</param>
        /// <param name="legendAreaIndex">The index of the requested legend area.</param>
        /// <returns>The rectangle of the requested legend area.</returns>
        public override RectangleF GetLegendAreaRectangle(Graphics g, RectangleF chartRectangle, ChartModel chartModel, int legendAreaIndex)
        {
            float scaleFactor = 1.0f;
            
            /* Determine bounds rectangle */
            HitTester legendMarkers = this.LayoutLegendArea(g, chartRectangle, chartModel, chartModel.LegendAreas[legendAreaIndex], scaleFactor);
            float x1 = legendMarkers.OffsetX;
            float y1 = legendMarkers.OffsetY;
            float x2 = legendMarkers.ScaleX;
            float y2 = legendMarkers.ScaleY;
            return new RectangleF(x1, y1, x2 - x1, y2 - y1);
        }
        
        private HitTest HitTestLegendArea(System.Drawing.Graphics g, System.Drawing.RectangleF rectangle, ChartModel model, LegendArea legendArea, float x, float y)
        {
            float scaleFactor = 1.0f;

            // Only the legend's outer rectangle is tested. Entry bounds computed by the layout are
            // not consulted here.
            HitTester helper = this.LayoutLegendArea(g, rectangle, model, legendArea, scaleFactor);

            float x1 = helper.OffsetX;
            float y1 = helper.OffsetY;
            float x2 = helper.ScaleX;
            float y2 = helper.ScaleY;
            if (ChartDrawingHelpers.IsPointInBounds(x, y, x1, y1, x2, y2))
            {
                return new LegendAreaHitTest(legendArea);
            }
            return null;
        }
        
        private void PaintLegendArea(System.Drawing.Graphics g, System.Drawing.RectangleF rectangle, ChartModel model, LegendArea legendArea, float scaleFactor, ValueHolder series2)
        {
            // Layout is recomputed at paint time, so any change to the model or lineScale since
            // the last call is reflected.
            HitTester helper = this.LayoutLegendArea(g, rectangle, model, legendArea, scaleFactor);
            Line borderLine = styleProvider.ResolveLegendAreaBorder(legendArea);
            Fill fill = styleProvider.ResolveLegendAreaFill(legendArea);
            Font txtFont = styleProvider.ResolveLegendAreaTextFont(legendArea);
            bool isFontCreated = false;
            // Scales the font the same way LayoutLegendArea does, so the drawn text matches the
            // measured sizes.
            if (TitleBounds != 1.0f)
            {
                txtFont = ChartDrawingHelpers.ScaleFont(txtFont, (TitleBounds));
                isFontCreated = true;
            }
            Fill fill2 = styleProvider.ResolveLegendAreaTextFill(legendArea);
            // The legend edges are passed through ClampCoordinate before the fill and border are
            // drawn.
            float x1 = ChartDrawingHelpers.ClampCoordinate(helper.OffsetX);
            float x2 = ChartDrawingHelpers.ClampCoordinate(helper.ScaleX);
            float y1 = ChartDrawingHelpers.ClampCoordinate(helper.OffsetY);
            float y2 = ChartDrawingHelpers.ClampCoordinate(helper.ScaleY);
            ChartDrawingHelpers.FillRectShape(g, x1,y1,x2,y2, fill);
            ChartDrawingHelpers.DrawRectOutline(g, x1,y1,x2,y2, borderLine);
            // Items are drawn in list order, which already reflects the reversed insertion done
            // for vertical orientation.
            for (int i = 0; i < helper.Items.Count; i++)
            {
                SeriesHitItem seriesInfo = helper.Items[i];
                Series series = seriesInfo.Series;
                int si = seriesInfo.PointIndex;
                int cai = seriesInfo.SubIndex;
                RectangleF bounds = seriesInfo.Bounds;
                RectangleF textBounds = seriesInfo.LabelBounds;
                string text = seriesInfo.DisplayText;
                // Entry bounds are relative, so the legend origin is added. mw and mh are the
                // right and bottom edges, not sizes. For example, x1 320, bounds X 5 and width 9
                // give mx 325 and mw 334.
                float mx = ChartDrawingHelpers.ClampCoordinate(x1+bounds.X);
                float my = ChartDrawingHelpers.ClampCoordinate(y1+bounds.Y);
                float mw = ChartDrawingHelpers.ClampCoordinate(mx+bounds.Width);
                float mh = ChartDrawingHelpers.ClampCoordinate(my+bounds.Height);
                float tx = ChartDrawingHelpers.ClampCoordinate(x1 + textBounds.X);
                float ty = ChartDrawingHelpers.ClampCoordinate(y1 + textBounds.Y);

                // Pie and radar area series ask DrawSeries for the per-point variant of the
                // marker.
                bool isPieSeries = series is PieSeries || series is RadarAreaSeries;


                // vp2 looks only at the first plot area. It is true when that area holds more than
                // one series without VaryColorMultiSeries, and then DrawSeries gets the same flag
                // as for pie series.
                PlotArea plot = model.PlotAreas.Count > 0 ? model.PlotAreas[0] : null;
                bool vp2 = false;
                if (plot != null && plot.Series.Count > 1 && !plot.VaryColorMultiSeries)
                {
                    vp2 = true;
                }
                // Waterfall text entries are drawn as a filled box. The SeriesTextHitItem's own
                // Series member is passed as the trend value.
                if (seriesInfo is SeriesTextHitItem)
                {
                    PaintWaterfallSeries(g, mx, my, mw, mh, series, ((SeriesTextHitItem)seriesInfo).Series, series2);
                }
                else
                {
                    // The entry index i is passed through together with the highlight holder.
                    DrawSeries(g, mx, my, mw, mh, series, si, cai, isPieSeries || vp2, i, series2);

                }
                // The label is drawn at its laid-out origin with the resolved text fill and no
                // extra offset.
                ChartDrawingHelpers.DrawTextScaled(g, tx, ty, text, txtFont, fill2, 0f, 0f, scaleFactor);
            }
            if (isFontCreated)
            {
                txtFont.Dispose();
            }
            // Both fills are released after the last entry, using the AntiAlias flag.
            fill.ReleaseResources(this.AntiAlias);
            fill2.ReleaseResources(this.AntiAlias);
        }

        /// <summary>
        /// Draws one waterfall legend marker with the fill and border resolved for the given trend.
        /// The non-series index is -1.
        /// </summary>
        private void PaintWaterfallSeries(System.Drawing.Graphics g, float x1, float y1, float x2, float y2, Series series, int trend, ValueHolder series2)
        {
            if (series is WaterfallSeries)
            {
                WaterfallSeries waterFall = (WaterfallSeries)series;
                Fill fill = styleProvider.ResolveWaterfallFill(waterFall, trend, -1);
                Line border = styleProvider.ResolveWaterfallBorderByTrend(waterFall, trend, -1, true);
                // The marker is dimmed only when the holder carries a SeriesInfo for this same
                // series with a real point index (not -1).
                if (series2.Value is SeriesInfo)
                {
                    SeriesInfo si = series2.Value as SeriesInfo;
                    if (si.Series == series)
                    {
                        if (si.PointIndex != -1)
                        {
                            border = styleProvider.DimLine(border);
                            fill = styleProvider.DimFill(fill);
                        }

                    }
                }
                ChartDrawingHelpers.FillRectShape(g, x1, y1, x2, y2, fill);
                ChartDrawingHelpers.DrawRectOutline(g, x1, y1, x2, y2, border);
                // The fill is released with fastRender, the field behind AntiAlias.
                fill.ReleaseResources(this.fastRender);
            }
        }
        /// <summary>
        /// Convenience form of DrawSeries that passes -1 in place of a legend entry index.
        /// </summary>
        private void PaintSeriesItem(System.Drawing.Graphics g, float x1, float y1, float x2, float y2, Series series, int si, int cai, bool isPieSeries, ValueHolder series2)
        {
            DrawSeries(g, x1, y1, x2, y2, series, si, cai, isPieSeries, -1, series2);
        }
    }
}
