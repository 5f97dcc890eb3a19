/*
 * Renders and hit-tests sunburst, pie and polar charts. Sunburst drawing recurses over a layout
 * tree and passes each node's resolved fill, line and highlight state down to its children; a
 * separate pass walks the same tree to draw labels. Polar drawing builds one PolarCoordinates per
 * radius axis through CreateScales, all sharing one 0–360 angle scale. It then paints in fixed
 * layers: wall and grids, rulers, series shapes, series labels, and axis labels last. For point
 * and line series, the draw, label and hit-test paths each rebuild the pixel geometry (marker
 * boxes, segments, label elements) from the same inputs, so all three work on the same layout.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Chart
{
    public partial class Chart2DRenderer : ChartRenderer
    {
        /// <summary>
        /// Draws one sunburst node and then recurses into every child in order. parentFill and
        /// parentLine carry the last visible style down the tree, so a node with no style of its
        /// own takes its nearest styled ancestor's look. defaultFill and defaultLine are resolved
        /// on the first node that has layout and then reused below it. highlighted is inherited, so
        /// once a node matches the selection its whole subtree stays undimmed.
        /// </summary>
        private void DrawSunburstNode(Graphics graphics, PieLayoutMetrics metrics, SunburstPlotArea plotArea, SunburstSeries series, int seriesIndex, TreeEntry entry, Fill parentFill, Fill defaultFill, Line parentLine, Line defaultLine, bool highlighted, ValueHolder selection)
        {
            // A null Item means the node has no geometry. Styling and drawing are skipped for it,
            // but its children are still visited by the loop at the end, and they receive this
            // call's parent styles unchanged.
            LayoutMetrics layout = entry.Item;
            bool isHighlighted = highlighted;
            Fill baseFillStyle = null;
            Line baseLineStyle = null;
            if (layout != null)
            {
                // The eight layout values are passed in this order to both FillArcPolygon and
                // DrawArcStyled; they are not used anywhere else here.
                Single first = layout.FirstValue;
                Single second = layout.SecondValue;
                Single third = layout.ThirdValue;
                Single fourth = layout.FourthValue;
                Single fifth = layout.FifthValue;
                Single sixth = layout.SixthValue;
                Single seventh = layout.SeventhValue;
                Single eighth = layout.EighthValue;
                // When the series has no fill of its own, the fallback is taken from the style
                // provider, keyed by this node's ChildNodeIndex. Once set, the same value flows to
                // all descendants through the recursive call.
                if (defaultFill == null)
                {
                    if (series.Fill != null)
                    {
                        defaultFill = series.Fill;
                    }
                    else
                    {
                        defaultFill = styleProvider.GetSunburstDefaultFill(series, seriesIndex, entry.Node.ChildNodeIndex);
                    }
                }
                if (defaultLine == null)
                {
                    defaultLine = styleProvider.CreateSecondarySolidLine();
                }
                // The node's own fill is looked up by entry.Key. Null, NoFill and a SolidFill with
                // alpha 0 all count as "no fill" here.
                baseFillStyle = styleProvider.GetSunburstFill(series, entry.Key);
                bool usedDefaultFill = false;
                if (baseFillStyle == null || baseFillStyle is NoFill || (baseFillStyle is SolidFill && ((SolidFill)baseFillStyle).Color.A == 0))
                {
                    // The parent fill wins over the default. The default is used only when the
                    // looked-up fill was null and there is no parent fill. A NoFill or transparent
                    // solid with no parent fill is kept as it is, so such a node paints with that
                    // fill.
                    if (parentFill != null)
                    {
                        baseFillStyle = parentFill;
                    }
                    if (baseFillStyle == null)
                    {
                        baseFillStyle = defaultFill;
                        usedDefaultFill = true;
                    }
                }
                // This decides what the children inherit. A visible SolidFill from the node's own
                // style becomes the new parentFill. A fill that came from defaultFill is not
                // propagated, so the children do their own lookup and default again. Image and
                // gradient fills are always propagated.
                if ((baseFillStyle is SolidFill) && !usedDefaultFill)
                {
                    SolidFill solidFill = baseFillStyle as SolidFill;
                    // A solid fill must be both unequal to Color.Transparent and have non-zero
                    // alpha to be handed down. For example, a red fill with alpha 0 fails the
                    // second test, and parentFill keeps the ancestor's value.
                    if (solidFill.Color != Color.Transparent)
                    {
                        if (solidFill.Color.A != 0)
                        {
                            parentFill = baseFillStyle;
                        }
                    }
                }
                else if (baseFillStyle is ImageFill || baseFillStyle is GradientFill)
                {
                    parentFill = baseFillStyle;
                }
                // The border is looked up with a fixed 0 as the second argument and entry.Key as
                // the third. The fallback rules mirror the fill rules with one difference: the
                // else-if means a transparent SolidLine with no parent line is kept as is, rather
                // than replaced by defaultLine.
                baseLineStyle = styleProvider.GetSunburstBorder(series, 0, entry.Key);
                bool usedDefaultLine = false;
                if (baseLineStyle == null || (baseLineStyle is SolidLine && ((SolidLine)baseLineStyle).Color.A == 0))
                {
                    if (parentLine != null)
                    {
                        baseLineStyle = parentLine;
                    }
                    else if (baseLineStyle == null)
                    {
                        baseLineStyle = defaultLine;
                        usedDefaultLine = true;
                    }
                }
                // Only a visible, non-default SolidLine becomes parentLine for the children.
                // Unlike fills, no other line type is propagated.
                if ((baseLineStyle is SolidLine) && !usedDefaultLine)
                {
                    SolidLine solidLine = baseLineStyle as SolidLine;
                    if (solidLine.Color != Color.Transparent)
                    {
                        if (solidLine.Color.A != 0)
                        {
                            parentLine = baseLineStyle;
                        }
                    }
                }
                // The node counts as selected when the selection targets a SunburstSeries with
                // this seriesIndex and entry.Key equals a PointIndex or ExtraIndex that is not -1.
                // With && binding tighter than ||, a PointIndex of -1 never matches, even when
                // entry.Key is -1.
                if (selection.Value is IndexedSeriesInfo)
                {
                    IndexedSeriesInfo info = selection.Value as IndexedSeriesInfo;
                    if (info.TargetObject is SunburstSeries && info.SeriesIndex == seriesIndex)
                    {
                        if (info.PointIndex != -1 && entry.Key == info.PointIndex || info.ExtraIndex != -1 && entry.Key == info.ExtraIndex)
                        {
                            isHighlighted = true;
                        }
                    }
                }
                // Nodes that are neither inherited-highlighted nor matched here are drawn with
                // dimmed fill and line. The dimmed styles apply to this node only; the undimmed
                // parentFill and parentLine still go to the children.
                if (!isHighlighted)
                {
                    baseFillStyle = styleProvider.DimFill(baseFillStyle);
                    baseLineStyle = styleProvider.DimLine(baseLineStyle);
                }
                // Both styles pass through ChartDrawingHelpers with the AntiAlias setting before
                // use. The fill is painted first so that the outline lands on top of it.
                Line drawLine = ChartDrawingHelpers.ToGrayscaleLine(baseLineStyle, AntiAlias);
                Fill drawFill = ChartDrawingHelpers.ToGrayscaleFill(baseFillStyle, AntiAlias);
                ChartDrawingHelpers.FillArcPolygon(graphics, first, second, third, fourth, fifth, sixth, seventh, eighth, drawFill);
                ChartDrawingHelpers.DrawArcStyled(graphics, first, second, third, fourth, fifth, sixth, seventh, eighth, drawLine, true);
            }
            // Children get isHighlighted, not the original flag, which spreads a match at this
            // level to every descendant.
            for (int m = 0; m < entry.Children.Count; m++)
            {
                DrawSunburstNode(graphics, metrics, plotArea, series, seriesIndex, entry.Children[m], parentFill, defaultFill, parentLine, defaultLine, isHighlighted, selection);
            }
        }

        /// <summary>
        /// Computes the sunburst layout, then starts the label pass from the series' data root and
        /// the layout root. The two roots are expected to describe the same tree.
        /// </summary>
        private void DrawSunburst(Graphics graphics, PieLayoutMetrics metrics, SunburstPlotArea plotArea, SunburstSeries series, int seriesIndex)
        {
            ChartTreeMap treeMap = ComputeSunburstLayout(graphics, metrics, plotArea, series, seriesIndex);
            DrawSunburstLabels(graphics, metrics, plotArea, series, seriesIndex, series.TreeData.Root, treeMap.Root);
        }

        /// <summary>
        /// Draws the label of this layout entry, if it has one, and recurses into its children.
        /// Only the top call uses the node argument from outside. Deeper calls take each child's
        /// node from entry.Children[i].Node, so the layout tree alone drives the traversal.
        /// </summary>
        private void DrawSunburstLabels(Graphics graphics, PieLayoutMetrics metrics, SunburstPlotArea plotArea, SunburstSeries series, int seriesIndex, ChartTreeNode node, TreeEntry entry)
        {
            // A fresh renderer is created at every recursion level. Only FontScale is set on it.
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.FontScale = lineScale;
            PaddedTextElement label = entry.Label;
            if (label != null)
            {
                Boolean formatted;
                // The label text comes from node.PointIndex, while the renderer is given entry.Key
                // as the point index for style lookup.
                String text = ChartHelpers.GetPlotPointText(plotArea, series, node.PointIndex, out formatted);
                labelRenderer.DrawSeriesLabel(graphics, label, text, styleProvider, series, seriesIndex, entry.Key, formatted);
            }
            for (int i = 0; i < entry.Children.Count; i++)
            {
                DrawSunburstLabels(graphics, metrics, plotArea, series, seriesIndex, entry.Children[i].Node, entry.Children[i]);
            }
        }

        /// <summary>
        /// Computes the pie slice layout and draws one label per data point. slices.Labels is
        /// indexed by point index from 0 to series.Count - 1, so ComputePieSlices must return at
        /// least that many entries. A null entry means that point has no label.
        /// </summary>
        private void DrawPie(Graphics graphics, PieLayoutMetrics metrics, PiePlotArea plotArea, PieSeries series, int seriesIndex)
        {
            LineGroup slices = ComputePieSlices(graphics, metrics, plotArea, series, seriesIndex);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.IsActive = AntiAlias;
            labelRenderer.FontScale = lineScale;
            for (Int32 i = 0; i < series.Count; i++)
            {
                PaddedTextElement label = slices.Labels[i];
                if (label != null)
                {
                    Boolean formatted;
                    String text = ChartHelpers.GetPlotPointText(plotArea, series, i, out formatted);
                    labelRenderer.DrawSeriesLabel(graphics, label, text, styleProvider, series, seriesIndex, i, formatted);
                }
            }
        }

        #region Polar

        /// <summary>
        /// Returns what lies under (x, y) in a polar plot area, or null. It returns null at once
        /// when there are no radius axes, because every scale is built per radius axis. Series are
        /// tested from last to first, which is the reverse of the order DrawPolar paints them, so
        /// the topmost drawn series is hit first. Axes are tested only when no series matched.
        /// </summary>
        private HitTest HitTestPolar(Graphics graphics, RectangleF bounds, ChartModel model, PolarPlotArea plotArea, Single x, Single y)
        {
            HitTest result = null;
            if (plotArea.YAxes.Count > 0)
            {
                PolarCoordinates[] scales = CreateScales(graphics, bounds, model, plotArea);
                // The loop condition stops as soon as any series returns a hit.
                for (Int32 i = plotArea.Series.Count - 1; result == null && i >= 0; i--)
                {
                    PolarSeries polarSeries = (PolarSeries)plotArea.Series[i];
                    if (GetSeriesVisible(polarSeries))
                    {
                        // A series is tested against the first radius axis whose AxisId matches
                        // its YAxisId, using that axis's scale. A series bound to no axis is
                        // skipped.
                        for (Int32 j = 0; j < plotArea.YAxes.Count; j++)
                        {
                            if (polarSeries.YAxisId == plotArea.YAxes[j].AxisId)
                            {
                                if (polarSeries is PolarPointSeries)
                                {
                                    result = HitTestPointSeries(graphics, scales[j], plotArea, (PolarPointSeries)polarSeries, i, x, y);
                                    break;
                                }
                                if (polarSeries is PolarLineSeries)
                                {
                                    result = HitTestLineSeries(graphics, scales[j], plotArea, (PolarLineSeries)polarSeries, i, x, y);
                                    break;
                                }
                                if (polarSeries is PolarAreaSeries)
                                {
                                    result = HitTestPolarArea(graphics, scales[j], plotArea, (PolarAreaSeries)polarSeries, i, x, y);
                                    break;
                                }
                                // A series of any other type still stops the axis search for that
                                // series, so it is neither tested nor drawn.
                                break;
                            }
                        }
                    }
                }
                if (result == null)
                {
                    // The angle axis and every radius axis are tested with the first scale set,
                    // scales[0]. This index is valid because YAxes.Count > 0 was checked above.
                    PolarCoordinates coordinates = scales[0];
                    result = HitTestPolarAngleAxis(graphics, coordinates, plotArea, plotArea.XAxis, x, y);
                    if (result == null)
                    {
                        foreach (PolarRadiusAxis radiusAxis in plotArea.YAxes)
                        {
                            result = HitTestPolarRadiusAxis(graphics, coordinates, plotArea, radiusAxis, x, y);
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
        /// Paints a whole polar plot area in layers. The wall, stripes and grids come first, then
        /// the angle ruler and each radius ruler, then all series shapes, then all series labels,
        /// and finally the angle and radius axis labels. Labels get their own pass after every
        /// series so that no later series covers an earlier series' labels. Nothing is drawn when
        /// there are no radius axes.
        /// </summary>
        private void DrawPolar(Graphics graphics, RectangleF bounds, ChartModel model, PolarPlotArea plotArea)
        {
            if (plotArea.YAxes.Count > 0)
            {
                // The scales are computed once and shared by every layer. Index k of scales lines
                // up with index k of plotArea.YAxes.
                PolarCoordinates[] scales = CreateScales(graphics, bounds, model, plotArea);
                DrawPolarWall(graphics, scales, plotArea, plotArea.BackWall);
                DrawAngleRuler(graphics, scales[0], plotArea.XAxis);
                for (Int32 i = 0; i < plotArea.YAxes.Count; i++)
                {
                    DrawRadiusRuler(graphics, scales[i], plotArea.YAxes[i]);
                }
                // Series are painted in collection order, so later series cover earlier ones.
                // HitTestPolar relies on this by testing in reverse order.
                for (Int32 j = 0; j < plotArea.Series.Count; j++)
                {
                    PolarSeries polarSeries = (PolarSeries)plotArea.Series[j];
                    if (GetSeriesVisible(polarSeries))
                    {
                        // Each series uses the scale of the first radius axis whose AxisId
                        // matches, the same rule as in HitTestPolar. This keeps drawing and
                        // hit-testing consistent.
                        for (Int32 k = 0; k < plotArea.YAxes.Count; k++)
                        {
                            if (polarSeries.YAxisId == plotArea.YAxes[k].AxisId)
                            {
                                if (polarSeries is PolarPointSeries)
                                {
                                    DrawPointSeries(graphics, scales[k], plotArea, (PolarPointSeries)polarSeries, j);
                                    break;
                                }
                                if (polarSeries is PolarLineSeries)
                                {
                                    DrawLineSeries(graphics, scales[k], plotArea, (PolarLineSeries)polarSeries, j);
                                    break;
                                }
                                if (polarSeries is PolarAreaSeries)
                                {
                                    PaintPolarArea(graphics, scales[k], plotArea, (PolarAreaSeries)polarSeries, j);
                                    break;
                                }
                                break;
                            }
                        }
                    }
                }
                // This second pass repeats the same axis matching so that each series' labels use
                // the scale its shapes were drawn with.
                for (Int32 l = 0; l < plotArea.Series.Count; l++)
                {
                    PolarSeries polarSeries = (PolarSeries)plotArea.Series[l];
                    if (GetSeriesVisible(polarSeries))
                    {
                        for (Int32 m = 0; m < plotArea.YAxes.Count; m++)
                        {
                            if (polarSeries.YAxisId == plotArea.YAxes[m].AxisId)
                            {
                                if (polarSeries is PolarPointSeries)
                                {
                                    DrawPointSeriesLabels(graphics, scales[m], plotArea, (PolarPointSeries)polarSeries, l);
                                    break;
                                }
                                if (polarSeries is PolarLineSeries)
                                {
                                    DrawLineSeriesLabels(graphics, scales[m], plotArea, (PolarLineSeries)polarSeries, l);
                                    break;
                                }
                                if (polarSeries is PolarAreaSeries)
                                {
                                    PaintPolarAreaLabels(graphics, scales[m], plotArea, (PolarAreaSeries)polarSeries, l);
                                    break;
                                }
                                break;
                            }
                        }
                    }
                }
                DrawAngleAxisLabels(graphics, scales[0], plotArea, plotArea.XAxis);
                for (Int32 n = 0; n < plotArea.YAxes.Count; n++)
                {
                    DrawRadiusAxisLabels(graphics, scales[n], plotArea, plotArea.YAxes[n]);
                }
            }
        }

        /// <summary>
        /// Builds the angle scale. Its range is always 0 to 360 degrees, and the axis cannot change
        /// that range. Automatic units are 15 degrees major and 5 degrees minor. An automatic label
        /// unit is finally taken from GetFixedUnit over 0–360 with the major unit, replacing the
        /// initial 15. The plot area argument is not read.
        /// </summary>
        private DegreeScaleDefaults CreateAngleScale(PolarPlotArea plotArea, PolarAngleAxis axis)
        {
            DegreeScaleDefaults scale = new DegreeScaleDefaults();
            Boolean autoMajorUnit = axis.AutoMajorUnit;
            Boolean autoMinorUnit = axis.AutoMinorUnit;
            Boolean autoLabelUnit = axis.AutoLabelUnit;
            Double minimum = 0.0;
            Double maximum = 360.0;
            Double majorUnit = autoMajorUnit ? 15.0 : axis.MajorUnit;
            Double minorUnit = autoMinorUnit ? 5.0 : axis.MinorUnit;
            Double labelUnit = autoLabelUnit ? 15.0 : axis.LabelUnit;
            if (autoLabelUnit)
            {
                labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit);
            }
            scale.Minimum = minimum;
            scale.Maximum = maximum;
            scale.Inverted = axis.Reverse;
            // The tick helpers are called with logarithmic set to false, so the 10.0 base argument
            // only fills the parameter list.
            scale.MajorValues = ChartHelpers.GetLogTickValues(minimum, maximum, majorUnit, false, 10.0);
            scale.MinorValues = ChartHelpers.GetLogSubTickValues(minimum, maximum, minorUnit, false, 10.0);
            scale.LabelTickValues = ChartHelpers.GetLogTickValuesRounded(minimum, maximum, labelUnit, false, 10.0);
            // An angle of 360 points the same way as 0, so it is removed from all three lists.
            // Otherwise the same spoke and label would be produced twice.
            scale.MajorValues.Remove(360.0);
            scale.MinorValues.Remove(360.0);
            scale.LabelTickValues.Remove(360.0);
            return scale;
        }

        /// <summary>
        /// Builds the radius scale for one axis. It starts from the axis settings or automatic
        /// defaults, scans the data of every series bound to this axis, and then refines the bounds
        /// and units in a fixed order. Each step reads results of the earlier ones, so the steps
        /// must not be reordered.
        /// </summary>
        private DefaultPolarStyle CreateRadiusScale(PolarPlotArea plotArea, PolarRadiusAxis axis)
        {
            DefaultPolarStyle scale = new DefaultPolarStyle();
            Boolean autoMinimum = axis.AutoMinimum;
            Boolean autoMaximum = axis.AutoMaximum;
            Boolean autoMajorUnit = axis.AutoMajorUnit;
            Boolean autoMinorUnit = axis.AutoMinorUnit;
            Boolean autoLabelUnit = axis.AutoLabelUnit;
            // An automatic minimum starts at Double.MaxValue and an automatic maximum at
            // Double.MinValue, so the first finite value replaces both. For example, values 3, 7
            // and NaN give a minimum of 3 and a maximum of 7. With no finite values, the sentinels
            // reach AdjustAxisMinimum unchanged.
            Double minimum = autoMinimum ? Double.MaxValue : axis.Minimum;
            Double maximum = autoMaximum ? Double.MinValue : axis.Maximum;
            Double majorUnit = autoMajorUnit ? 1.0 : axis.MajorUnit;
            Double minorUnit = autoMinorUnit ? 1.0 : axis.MinorUnit;
            Double labelUnit = autoLabelUnit ? 1.0 : axis.LabelUnit;
            Boolean logarithmic = axis.Logarithmic;
            Double logarithmicBase = axis.LogarithmicBase;
            // Only series whose YAxisId matches this axis contribute. Point, line and area series
            // are scanned the same way, and only their Y values count, because those are the
            // radial values. Other series types add nothing.
            foreach (PolarSeries polarSeries in plotArea.Series)
            {
                if (polarSeries.YAxisId == axis.AxisId)
                {
                    if (polarSeries is PolarPointSeries)
                    {
                        PolarPointSeries polarPointSeries = (PolarPointSeries)polarSeries;
                        for (Int32 i = 0; i < polarPointSeries.Count; i++)
                        {
                            Double value = polarPointSeries.YValues[i];
                            // Non-finite values are skipped so that they cannot stretch the range.
                            // Manually set bounds are never touched by the scan.
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = Math.Max(maximum, value);
                                }
                            }
                        }
                    }
                    else if (polarSeries is PolarLineSeries)
                    {
                        PolarLineSeries polarLineSeries = (PolarLineSeries)polarSeries;
                        for (Int32 j = 0; j < polarLineSeries.Count; j++)
                        {
                            Double value = polarLineSeries.YValues[j];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = Math.Max(maximum, value);
                                }
                            }
                        }
                    }
                    else if (polarSeries is PolarAreaSeries)
                    {
                        PolarAreaSeries polarAreaSeries = (PolarAreaSeries)polarSeries;
                        for (Int32 k = 0; k < polarAreaSeries.Count; k++)
                        {
                            Double value = polarAreaSeries.YValues[k];
                            if (ChartHelpers.IsFiniteValue(value))
                            {
                                if (autoMinimum)
                                {
                                    minimum = Math.Min(minimum, value);
                                }
                                if (autoMaximum)
                                {
                                    maximum = Math.Max(maximum, value);
                                }
                            }
                        }
                    }
                }
            }
            // The minimum is adjusted first, and AdjustAxisMaximum then receives that adjusted
            // minimum, so these two calls depend on their order.
            minimum = ChartHelpers.AdjustAxisMinimum(minimum, maximum, logarithmic, logarithmicBase, autoMinimum, autoMaximum);
            maximum = ChartHelpers.AdjustAxisMaximum(minimum, maximum, logarithmic, logarithmicBase);
            // Each unit is clamped through its own helper, which takes the logarithmic flag and
            // base into account, before any automatic unit is derived.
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
            // The automatic major unit is derived from the refined bounds. It also receives the
            // minor unit and whether that unit is automatic, so a manual minor unit can influence
            // the result.
            if (autoMajorUnit)
            {
                majorUnit = ChartHelpers.ComputeMajorUnit(minimum, maximum, autoMinorUnit, minorUnit, logarithmic, logarithmicBase);
            }
            // The automatic minor and label units are both derived from the major unit, so they
            // must come after it.
            if (autoMinorUnit)
            {
                minorUnit = ChartHelpers.ComputeMinorUnit(minimum, maximum, majorUnit, logarithmic);
            }
            if (autoLabelUnit)
            {
                labelUnit = ChartHelpers.GetFixedUnit(minimum, maximum, majorUnit);
            }
            // The automatic bounds go through FloorToInterval and CeilToInterval with the final
            // major unit. That is why this step comes last among the bound calculations.
            if (autoMinimum)
            {
                minimum = ChartHelpers.FloorToInterval(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            }
            if (autoMaximum)
            {
                maximum = ChartHelpers.CeilToInterval(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            }
            scale.Minimum = minimum;
            scale.Maximum = maximum;
            scale.Inverted = axis.Reverse;
            scale.Logarithmic = logarithmic;
            scale.LogBase = logarithmicBase;
            // The tick lists are built from the final bounds. The label ticks are stored in
            // CustomValues, which is the label list on this scale type.
            scale.MajorValues = ChartHelpers.GetLogTickValues(minimum, maximum, majorUnit, logarithmic, logarithmicBase);
            scale.MinorValues = ChartHelpers.GetLogSubTickValues(minimum, maximum, minorUnit, logarithmic, logarithmicBase);
            scale.CustomValues = ChartHelpers.GetLogTickValuesRounded(minimum, maximum, labelUnit, logarithmic, logarithmicBase);
            return scale;
        }

        /// <summary>
        /// Builds one PolarCoordinates per radius axis, in YAxes order. All entries share the same
        /// angle scale instance and receive the same size, plot rectangle and start angle. They
        /// differ only in their radial scale. A plot area with no radius axes gets an empty array.
        /// </summary>
        internal PolarCoordinates[] CreateScales(Graphics graphics, RectangleF bounds, ChartModel model, PolarPlotArea plotArea)
        {
            PolarCoordinates[] scales = new PolarCoordinates[plotArea.YAxes.Count];
            DegreeScaleDefaults angleScale = CreateAngleScale(plotArea, plotArea.XAxis);
            for (Int32 i = 0; i < scales.Length; i++)
            {
                scales[i] = new PolarCoordinates();
                scales[i].AngleAxis = angleScale;
                scales[i].RadialAxis = CreateRadiusScale(plotArea, plotArea.YAxes[i]);
                // The size is the plot area's Size factor times the bounds converted from points.
                // GetPlotRectangle is called again on every iteration with the same arguments.
                scales[i].Width = plotArea.Size.Width * ChartDrawingHelpers.FromPointsX(graphics, bounds.Width);
                scales[i].Height = plotArea.Size.Height * ChartDrawingHelpers.FromPointsY(graphics, bounds.Height);
                scales[i].Bounds = GetPlotRectangle(graphics, bounds, model, plotArea);
                scales[i].StartAngle = plotArea.StartAngle;
            }
            return scales;
        }

        /// <summary>
        /// Paints the wall and everything that sits on it. Stripes, minor grids and major grids are
        /// all drawn inside the Visible check, so hiding the wall hides them too. Major grids are
        /// painted after minor grids so they appear on top.
        /// </summary>
        private void DrawPolarWall(Graphics graphics, PolarCoordinates[] scales, PolarPlotArea plotArea, Wall wall)
        {
            if (wall.Visible)
            {
                Line line = styleProvider.ResolveWallBorder(wall);
                Fill fill = styleProvider.ResolveWallFill(wall);
                // The wall is centred at half the scale's width and height. Its radius is half the
                // smaller of the two, converted separately for X and Y. For example, a width of
                // 200 and a height of 120 give a radius of 60 in both directions before
                // conversion.
                Single centerX = scales[0].XToLocation(scales[0].Width / 2f);
                Single centerY = scales[0].YToLocation(scales[0].Height / 2f);
                Single radiusX = scales[0].WidthToPixels(Math.Min(scales[0].Width, scales[0].Height) / 2f);
                Single radiusY = scales[0].HeightToPixels(Math.Min(scales[0].Width, scales[0].Height) / 2f);
                ChartDrawingHelpers.FillEllipseShape(graphics, centerX, centerY, radiusX, radiusY, fill);
                ChartDrawingHelpers.DrawEllipseOutline(graphics, centerX, centerY, radiusX, radiusY, line);
                DrawPolarAngleAxisBase(graphics, scales[0], plotArea, plotArea.XAxis);
                for (Int32 i = 0; i < plotArea.YAxes.Count; i++)
                {
                    DrawRadiusStripes(graphics, scales[i], plotArea, plotArea.YAxes[i]);
                }
                DrawAngleMinorGrid(graphics, scales[0], plotArea, plotArea.XAxis);
                for (Int32 j = 0; j < plotArea.YAxes.Count; j++)
                {
                    DrawRadiusMinorGrid(graphics, scales[j], plotArea, plotArea.YAxes[j]);
                }
                DrawAngleMajorGrid(graphics, scales[0], plotArea, plotArea.XAxis);
                for (Int32 k = 0; k < plotArea.YAxes.Count; k++)
                {
                    DrawRadiusMajorGrid(graphics, scales[k], plotArea, plotArea.YAxes[k]);
                }
                // The fill is released only after the stripes and grids are drawn, but it is used
                // only by FillEllipseShape above.
                fill.ReleaseResources(AntiAlias);
            }
        }

        private void DrawPolarAngleAxisBase(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarAngleAxis axis)
        {
        }

        /// <summary>
        /// Fills a ring for each stripe of the axis. The stripe's From and To values are mapped
        /// through ScaleRadius and then GetRadius before being converted to pixels, so they are
        /// given in axis data units. Each stripe's fill is released as soon as its ring is painted.
        /// </summary>
        private void DrawRadiusStripes(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarRadiusAxis axis)
        {
            // The centre is the location of the point at angle 0.0 and radius 0.0. The minor and
            // major grid methods and the angle ruler compute it the same way.
            Single centerX = coordinates.XToLocation(coordinates.PointToX(0.0, 0.0, false, false));
            Single centerY = coordinates.YToLocation(coordinates.PointToY(0.0, 0.0, false, false));
            for (Int32 i = 0; i < axis.Stripes.Count; i++)
            {
                Stripe stripe = axis.Stripes[i];
                Double from = stripe.From;
                Double to = stripe.To;
                Single innerX = coordinates.WidthToPixels(coordinates.GetRadius(coordinates.ScaleRadius(from)));
                Single innerY = coordinates.HeightToPixels(coordinates.GetRadius(coordinates.ScaleRadius(from)));
                Single outerX = coordinates.WidthToPixels(coordinates.GetRadius(coordinates.ScaleRadius(to)));
                Single outerY = coordinates.HeightToPixels(coordinates.GetRadius(coordinates.ScaleRadius(to)));
                Fill fill = styleProvider.ResolveStripeFill(stripe);
                ChartDrawingHelpers.FillRingShape(graphics, centerX, centerY, innerX, innerY, outerX, outerY, fill);
                fill.ReleaseResources(AntiAlias);
            }
        }

        /// <summary>
        /// Draws one spoke per minor angle tick, from radius 0.0 to radius 1.0. DrawClippedLine is
        /// used for each spoke. Nothing is drawn when the minor grid is hidden.
        /// </summary>
        private void DrawAngleMinorGrid(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarAngleAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = styleProvider.ResolvePolarAngleAxisMinorGridLine(axis);
                foreach (Double value in coordinates.AngleMinorTicks)
                {
                    Single x1 = coordinates.XToLocation(coordinates.PointToX(value, 0.0, true, false));
                    Single y1 = coordinates.YToLocation(coordinates.PointToY(value, 0.0, true, false));
                    Single x2 = coordinates.XToLocation(coordinates.PointToX(value, 1.0, true, false));
                    Single y2 = coordinates.YToLocation(coordinates.PointToY(value, 1.0, true, false));
                    ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                }
            }
        }

        /// <summary>
        /// Draws one ellipse per radial minor tick, around the same centre. Each tick value goes
        /// through GetRadius before the X and Y pixel conversions, so the ellipse follows the
        /// plot's aspect.
        /// </summary>
        private void DrawRadiusMinorGrid(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarRadiusAxis axis)
        {
            if (axis.MinorGridVisible)
            {
                Line line = styleProvider.ResolvePolarRadiusAxisMinorGridLine(axis);
                Single centerX = coordinates.XToLocation(coordinates.PointToX(0.0, 0.0, false, false));
                Single centerY = coordinates.YToLocation(coordinates.PointToY(0.0, 0.0, false, false));
                foreach (Double value in coordinates.RadialMinorTicks)
                {
                    Single radiusX = coordinates.WidthToPixels(coordinates.GetRadius(value));
                    Single radiusY = coordinates.HeightToPixels(coordinates.GetRadius(value));
                    ChartDrawingHelpers.DrawEllipseOutline(graphics, centerX, centerY, radiusX, radiusY, line);
                }
            }
        }

        /// <summary>
        /// This is the major-grid counterpart of DrawAngleMinorGrid. It uses AngleMajorTicks and
        /// the major grid line style.
        /// </summary>
        private void DrawAngleMajorGrid(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarAngleAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = styleProvider.ResolvePolarAngleAxisMajorGridLine(axis);
                foreach (Double value in coordinates.AngleMajorTicks)
                {
                    Single x1 = coordinates.XToLocation(coordinates.PointToX(value, 0.0, true, false));
                    Single y1 = coordinates.YToLocation(coordinates.PointToY(value, 0.0, true, false));
                    Single x2 = coordinates.XToLocation(coordinates.PointToX(value, 1.0, true, false));
                    Single y2 = coordinates.YToLocation(coordinates.PointToY(value, 1.0, true, false));
                    ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                }
            }
        }

        /// <summary>
        /// This is the major-grid counterpart of DrawRadiusMinorGrid. It draws one ellipse per
        /// RadialMajorTick with the major grid line style.
        /// </summary>
        private void DrawRadiusMajorGrid(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarRadiusAxis axis)
        {
            if (axis.MajorGridVisible)
            {
                Line line = styleProvider.ResolvePolarRadiusAxisMajorGridLine(axis);
                Single centerX = coordinates.XToLocation(coordinates.PointToX(0.0, 0.0, false, false));
                Single centerY = coordinates.YToLocation(coordinates.PointToY(0.0, 0.0, false, false));
                foreach (Double value in coordinates.RadialMajorTicks)
                {
                    Single radiusX = coordinates.WidthToPixels(coordinates.GetRadius(value));
                    Single radiusY = coordinates.HeightToPixels(coordinates.GetRadius(value));
                    ChartDrawingHelpers.DrawEllipseOutline(graphics, centerX, centerY, radiusX, radiusY, line);
                }
            }
        }

        /// <summary>
        /// Draws the angle ruler as an ellipse pushed outside the plot edge by RulerOffset, with
        /// tick marks pointing outward from it. The offset is divided by coordinates.Radius to turn
        /// it into a radius fraction. For example, with a radius of 100 and an offset of 5, the
        /// ruler sits at 1.05.
        /// </summary>
        private void DrawAngleRuler(Graphics graphics, PolarCoordinates coordinates, PolarAngleAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = styleProvider.ResolvePolarAngleAxisRulerLine(axis);
                Single offset = TitleBounds * axis.RulerOffset;
                Single radius = coordinates.Radius;
                Single centerX = coordinates.XToLocation(coordinates.PointToX(0.0, 0.0, false, false));
                Single centerY = coordinates.YToLocation(coordinates.PointToY(0.0, 0.0, false, false));
                // The X radius is measured at angle 0.0 and the Y radius at angle 0.25. In both
                // cases the centre is subtracted from the ruler point.
                Single radiusX = coordinates.XToLocation(coordinates.PointToX(0.0, 1.0 + offset / radius, false, false)) - centerX;
                Single radiusY = coordinates.YToLocation(coordinates.PointToY(0.25, 1.0 + offset / radius, false, false)) - centerY;
                ChartDrawingHelpers.DrawEllipseOutline(graphics, centerX, centerY, radiusX, radiusY, line);
                // Major ticks start on the ruler and extend outward by MajorTickLength scaled by
                // TitleBounds. Each tick ends at 1 + (offset + tickLength) / radius.
                if (axis.MajorTickVisible)
                {
                    Single tickLength = TitleBounds * axis.MajorTickLength;
                    foreach (Double value in coordinates.AngleMajorTicks)
                    {
                        Single x1 = coordinates.XToLocation(coordinates.PointToX(value, 1.0 + offset / radius, true, false));
                        Single y1 = coordinates.YToLocation(coordinates.PointToY(value, 1.0 + offset / radius, true, false));
                        Single x2 = coordinates.XToLocation(coordinates.PointToX(value, 1.0 + (offset + tickLength) / radius, true, false));
                        Single y2 = coordinates.YToLocation(coordinates.PointToY(value, 1.0 + (offset + tickLength) / radius, true, false));
                        ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                    }
                }
                // Minor ticks follow the same geometry with MinorTickLength and AngleMinorTicks.
                // They are drawn after the major ticks.
                if (axis.MinorTickVisible)
                {
                    Single tickLength = TitleBounds * axis.MinorTickLength;
                    foreach (Double value in coordinates.AngleMinorTicks)
                    {
                        Single x1 = coordinates.XToLocation(coordinates.PointToX(value, 1.0 + offset / radius, true, false));
                        Single y1 = coordinates.YToLocation(coordinates.PointToY(value, 1.0 + offset / radius, true, false));
                        Single x2 = coordinates.XToLocation(coordinates.PointToX(value, 1.0 + (offset + tickLength) / radius, true, false));
                        Single y2 = coordinates.YToLocation(coordinates.PointToY(value, 1.0 + (offset + tickLength) / radius, true, false));
                        ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the radius ruler as a straight line at angle 0.25, shifted by the ruler offset,
        /// with ticks at each radial tick value. The ruler end points come from
        /// ComputeRadiusRulerPoints. The ticks reuse the offset it returns, so the ticks and the
        /// line stay aligned.
        /// </summary>
        private void DrawRadiusRuler(Graphics graphics, PolarCoordinates coordinates, PolarRadiusAxis axis)
        {
            if (axis.RulerVisible)
            {
                Line line = styleProvider.ResolvePolarRadiusAxisRulerLine(axis);
                Single offset;
                Single startX;
                Single startY;
                Single endX;
                Single endY;
                ComputeRadiusRulerPoints(coordinates, axis, out offset, out startX, out startY, out endX, out endY);
                ChartDrawingHelpers.DrawClippedLine(graphics, startX, startY, endX, endY, line);
                if (axis.MajorTickVisible)
                {
                    Single tickLength = TitleBounds * axis.MajorTickLength;
                    foreach (Double value in coordinates.RadialMajorTicks)
                    {
                        // The offset is subtracted from the X position before XToLocation, in the
                        // same units PointToX returns. Each tick runs from the ruler position a
                        // further tickLength in the same direction. Here the fourth flag is true,
                        // so the tick value is passed as a radius value, while the ruler itself
                        // uses 0.0 and 1.0.
                        Single x1 = coordinates.XToLocation(coordinates.PointToX(0.25, value, false, true) - offset);
                        Single y1 = coordinates.YToLocation(coordinates.PointToY(0.25, value, false, true));
                        Single x2 = coordinates.XToLocation(coordinates.PointToX(0.25, value, false, true) - offset - tickLength);
                        Single y2 = coordinates.YToLocation(coordinates.PointToY(0.25, value, false, true));
                        ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                    }
                }
                if (axis.MinorTickVisible)
                {
                    Single tickLength = TitleBounds * axis.MinorTickLength;
                    foreach (Double value in coordinates.RadialMinorTicks)
                    {
                        Single x1 = coordinates.XToLocation(coordinates.PointToX(0.25, value, false, true) - offset);
                        Single y1 = coordinates.YToLocation(coordinates.PointToY(0.25, value, false, true));
                        Single x2 = coordinates.XToLocation(coordinates.PointToX(0.25, value, false, true) - offset - tickLength);
                        Single y2 = coordinates.YToLocation(coordinates.PointToY(0.25, value, false, true));
                        ChartDrawingHelpers.DrawClippedLine(graphics, x1, y1, x2, y2, line);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ruler offset and the ruler's two end points, at radius 0.0 and radius 1.0
        /// along angle 0.25. Both X values are shifted by the offset before conversion. Only the X
        /// coordinate is shifted; the Y values are unchanged.
        /// </summary>
        private void ComputeRadiusRulerPoints(PolarCoordinates coordinates, PolarRadiusAxis axis, out Single offset, out Single startX, out Single startY, out Single endX, out Single endY)
        {
            offset = TitleBounds * axis.RulerOffset;
            startX = coordinates.XToLocation(coordinates.PointToX(0.25, 0.0, false, false) - offset);
            startY = coordinates.YToLocation(coordinates.PointToY(0.25, 0.0, false, false));
            endX = coordinates.XToLocation(coordinates.PointToX(0.25, 1.0, false, false) - offset);
            endY = coordinates.YToLocation(coordinates.PointToY(0.25, 1.0, false, false));
        }

        /// <summary>
        /// A new angle-axis painter is created for every call. Labels and the title are controlled
        /// by separate flags, so either one can be drawn without the other. The FontScale
        /// assignment relies on the painter also being a LabelTextRenderer; the cast would throw
        /// otherwise.
        /// </summary>
        private void DrawAngleAxisLabels(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarAngleAxis axis)
        {
            AxisPainterBase painter = new PolarAngleAxisRenderer(axis, coordinates, styleProvider, plotArea, false);
            painter.IsActive = AntiAlias;
            ((LabelTextRenderer)painter).FontScale = lineScale;
            if (axis.LabelVisible)
            {
                painter.Paint(graphics, 1f);
            }
            if (axis.TitleVisible)
            {
                painter.PaintTitle(graphics, 1f);
            }
        }

        /// <summary>
        /// This is the same procedure as DrawAngleAxisLabels, but with a radius-axis painter for
        /// one axis and its own coordinates.
        /// </summary>
        private void DrawRadiusAxisLabels(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarRadiusAxis axis)
        {
            AxisPainterBase painter = new PolarRadiusAxisPainter(axis, coordinates, styleProvider, plotArea, false);
            painter.IsActive = AntiAlias;
            ((LabelTextRenderer)painter).FontScale = lineScale;
            if (axis.LabelVisible)
            {
                painter.Paint(graphics, 1f);
            }
            if (axis.TitleVisible)
            {
                painter.PaintTitle(graphics, 1f);
            }
        }

        /// <summary>
        /// Turns a point series into marker boxes and optional label elements, both indexed by
        /// point index. A slot stays null when either value is non-finite or the point lies outside
        /// the coordinates' range. Callers must therefore check each slot for null.
        /// </summary>
        private ScatterGroup CreatePointSeriesItems(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarPointSeries series, Int32 seriesIndex)
        {
            // Single-colour styling applies only when there is more than one series and
            // VaryColorMultiSeries is off. A chart with one series always varies colours. The draw
            // path computes the same flag, so the marker size and the marker style agree.
            Boolean singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            ScatterGroup group = new ScatterGroup(series.Count);
            for (Int32 i = 0; i < series.Count; i++)
            {
                Double xValue = series.XValues[i];
                Double yValue = series.YValues[i];
                if (ChartHelpers.IsFiniteValue(xValue) && ChartHelpers.IsFiniteValue(yValue) && coordinates.IsInRange(xValue, yValue))
                {
                    Single size = ChartHelpers.GetMarkerSize(styleProvider.ResolvePolarPointMarker(series, seriesIndex, i, singleColor));
                    // The marker box is centred on the point. Half the marker size is subtracted
                    // and added before XToLocation and YToLocation, so the size is in the same
                    // units as GetPointX and GetPointY.
                    Single left = coordinates.XToLocation(coordinates.GetPointX(xValue, yValue) - size / 2f);
                    Single top = coordinates.YToLocation(coordinates.GetPointY(xValue, yValue) - size / 2f);
                    Single right = coordinates.XToLocation(coordinates.GetPointX(xValue, yValue) + size / 2f);
                    Single bottom = coordinates.YToLocation(coordinates.GetPointY(xValue, yValue) + size / 2f);
                    group.Points[i] = new IndexedElement(left, top, right, bottom, i);
                    if (series.LabelVisible)
                    {
                        Boolean formatted;
                        String text = ChartHelpers.GetPlotPointText(plotArea, series, i, out formatted);
                        // An empty text creates no label element, so that slot in Labels stays
                        // null.
                        if (text.Length > 0)
                        {
                            Font font = styleProvider.ResolveSeriesLabelFont(series, seriesIndex, i);
                            Boolean scaledFont = false;
                            // When TitleBounds differs from 1, a scaled copy of the font is made.
                            // Only that copy is disposed, right after the label element is built,
                            // so the element must take what it needs from the font during
                            // construction.
                            if (TitleBounds != 1f)
                            {
                                font = ChartDrawingHelpers.ScaleFont(font, TitleBounds);
                                scaledFont = true;
                            }
                            group.Labels[i] = new BarLabelElement(graphics, base.TitleBounds.Size, left, top, right, bottom, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
                            if (scaledFont)
                            {
                                font.Dispose();
                            }
                        }
                    }
                }
            }
            return group;
        }

        /// <summary>
        /// Returns a hit for the first point, in index order, whose marker box contains (x, y), or
        /// null. The geometry is rebuilt with CreatePointSeriesItems, so it matches what
        /// DrawPointSeries painted for the same inputs.
        /// </summary>
        private HitTest HitTestPointSeries(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarPointSeries series, Int32 seriesIndex, Single x, Single y)
        {
            ScatterGroup group = CreatePointSeriesItems(graphics, coordinates, plotArea, series, seriesIndex);
            for (Int32 i = 0; i < series.Count; i++)
            {
                IndexedElement element = group.Points[i];
                if (element != null)
                {
                    Single left = element.LeftMargin;
                    Single top = element.TopMargin;
                    Single right = element.RightMargin;
                    Single bottom = element.BottomMargin;
                    if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                    {
                        return new SeriesHitTest(plotArea, null, series, i);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Paints each marker that has geometry, the fill first and then the outline. Each point's
        /// fill is released after the point is drawn. Marker size and style come from the same
        /// ResolvePolarPointMarker call with the same singleColor flag that CreatePointSeriesItems
        /// used.
        /// </summary>
        private void DrawPointSeries(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarPointSeries series, Int32 seriesIndex)
        {
            ScatterGroup group = CreatePointSeriesItems(graphics, coordinates, plotArea, series, seriesIndex);
            Boolean singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (Int32 i = 0; i < series.Count; i++)
            {
                IndexedElement element = group.Points[i];
                if (element != null)
                {
                    Single left = element.LeftMargin;
                    Single top = element.TopMargin;
                    Single right = element.RightMargin;
                    Single bottom = element.BottomMargin;
                    Line line = styleProvider.ResolvePolarPointBorder(series, seriesIndex, i, singleColor);
                    Fill fill = styleProvider.ResolvePolarPointFill(series, seriesIndex, i, singleColor);
                    Marker marker = styleProvider.ResolvePolarPointMarker(series, seriesIndex, i, singleColor);
                    ChartDrawingHelpers.FillMarker(graphics, left, top, right, bottom, marker, fill);
                    ChartDrawingHelpers.DrawMarker(graphics, left, top, right, bottom, marker, line);
                    fill.ReleaseResources(AntiAlias);
                }
            }
        }

        /// <summary>
        /// Draws the labels prepared by CreatePointSeriesItems. The text is fetched again here
        /// rather than stored, and points without a label element are skipped.
        /// </summary>
        private void DrawPointSeriesLabels(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarPointSeries series, Int32 seriesIndex)
        {
            ScatterGroup group = CreatePointSeriesItems(graphics, coordinates, plotArea, series, seriesIndex);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.IsActive = AntiAlias;
            labelRenderer.FontScale = lineScale;
            for (Int32 i = 0; i < series.Count; i++)
            {
                PaddedTextElement label = group.Labels[i];
                if (label != null)
                {
                    Boolean formatted;
                    String text = ChartHelpers.GetPlotPointText(plotArea, series, i, out formatted);
                    labelRenderer.DrawSeriesLabel(graphics, label, text, styleProvider, series, seriesIndex, i, formatted);
                }
            }
        }

        /// <summary>
        /// Turns a line series into segments, marker boxes and labels. Segments[i] holds the
        /// segment ending at point i, starting from point i - 1. Segment 0 is never set inside the
        /// loop, so it is left free for the closing segment.
        /// </summary>
        private ScatterSeriesGroup CreateLineSeriesItems(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarLineSeries series, Int32 seriesIndex)
        {
            Boolean singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            ScatterSeriesGroup group = new ScatterSeriesGroup(series.Count);
            Double previousX = 0.0;
            Double previousY = 0.0;
            for (Int32 i = 0; i < series.Count; i++)
            {
                Double xValue = series.XValues[i];
                Double yValue = series.YValues[i];
                // A non-finite point produces neither a segment nor a marker. previousX and
                // previousY are still overwritten with its values below, so the segment to the
                // next point is also skipped. The line therefore breaks around the gap.
                if (ChartHelpers.IsFiniteValue(xValue) && ChartHelpers.IsFiniteValue(yValue))
                {
                    // A segment needs both end points finite and must pass IsRectInRange. A marker
                    // needs only IsInRange for its own point, so a segment can be drawn without
                    // its end marker, and the reverse.
                    if (i > 0 && ChartHelpers.IsFiniteValue(previousX) && ChartHelpers.IsFiniteValue(previousY) && coordinates.IsRectInRange(previousX, previousY, xValue, yValue))
                    {
                        Single x = coordinates.XToLocation(coordinates.GetPointX(previousX, previousY));
                        Single y = coordinates.YToLocation(coordinates.GetPointY(previousX, previousY));
                        Single x2 = coordinates.XToLocation(coordinates.GetPointX(xValue, yValue));
                        Single y2 = coordinates.YToLocation(coordinates.GetPointY(xValue, yValue));
                        group.Segments[i] = new ScatterSegment(x, y, x2, y2);
                    }
                    if (coordinates.IsInRange(xValue, yValue))
                    {
                        Single size = ChartHelpers.GetMarkerSize(styleProvider.ResolvePolarLinePointMarker(series, seriesIndex, i, singleColor));
                        Single left = coordinates.XToLocation(coordinates.GetPointX(xValue, yValue) - size / 2f);
                        Single top = coordinates.YToLocation(coordinates.GetPointY(xValue, yValue) - size / 2f);
                        Single right = coordinates.XToLocation(coordinates.GetPointX(xValue, yValue) + size / 2f);
                        Single bottom = coordinates.YToLocation(coordinates.GetPointY(xValue, yValue) + size / 2f);
                        group.Points[i] = new IndexedElement(left, top, right, bottom, i);
                        if (series.LabelVisible)
                        {
                            Boolean formatted;
                            String text = ChartHelpers.GetPlotPointText(plotArea, series, i, out formatted);
                            if (text.Length > 0)
                            {
                                Font font = styleProvider.ResolveSeriesLabelFont(series, seriesIndex, i);
                                Boolean scaledFont = false;
                                if (TitleBounds != 1f)
                                {
                                    font = ChartDrawingHelpers.ScaleFont(font, TitleBounds);
                                    scaledFont = true;
                                }
                                group.Labels[i] = new BarLabelElement(graphics, base.TitleBounds.Size, left, top, right, bottom, text, font, series.LabelTextDirection, series.LabelRotationAngle, i).GetOwner();
                                if (scaledFont)
                                {
                                    font.Dispose();
                                }
                            }
                        }
                    }
                }
                previousX = xValue;
                previousY = yValue;
            }
            // With CloseContour set and at least two points, the segment from the last point back
            // to the first is stored in slot 0. For example, with four points, segments 1 to 3
            // join points 0–1, 1–2 and 2–3, and segment 0 joins point 3 back to point 0. After the
            // loop, previousX and previousY hold the last point's values.
            if (series.CloseContour && series.Count > 1)
            {
                Double firstX = series.XValues[0];
                Double firstY = series.YValues[0];
                if (ChartHelpers.IsFiniteValue(firstX) && ChartHelpers.IsFiniteValue(firstY) && ChartHelpers.IsFiniteValue(previousX) && ChartHelpers.IsFiniteValue(previousY) && coordinates.IsRectInRange(previousX, previousY, firstX, firstY))
                {
                    Single x2 = coordinates.XToLocation(coordinates.GetPointX(previousX, previousY));
                    Single y = coordinates.YToLocation(coordinates.GetPointY(previousX, previousY));
                    Single x3 = coordinates.XToLocation(coordinates.GetPointX(firstX, firstY));
                    Single y2 = coordinates.YToLocation(coordinates.GetPointY(firstX, firstY));
                    group.Segments[0] = new ScatterSegment(x2, y, x3, y2);
                }
            }
            return group;
        }

        /// <summary>
        /// Returns a hit for the first segment near (x, y), in slot order, and only then tests the
        /// markers. A segment hit reports the index of the segment's end point, or 0 for the
        /// closing segment, not necessarily the nearest point.
        /// </summary>
        private HitTest HitTestLineSeries(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarLineSeries series, Int32 seriesIndex, Single x, Single y)
        {
            ScatterSeriesGroup group = CreateLineSeriesItems(graphics, coordinates, plotArea, series, seriesIndex);
            for (Int32 i = 0; i < series.Count; i++)
            {
                ScatterSegment segment = group.Segments[i];
                if (segment != null)
                {
                    Single x1 = segment.Left;
                    Single y1 = segment.Top;
                    Single x2 = segment.Right;
                    Single y2 = segment.Bottom;
                    if (ChartDrawingHelpers.IsPointNearSegment(x, y, x1, y1, x2, y2))
                    {
                        return new SeriesHitTest(plotArea, null, series, i);
                    }
                }
            }
            for (Int32 j = 0; j < series.Count; j++)
            {
                IndexedElement element = group.Points[j];
                if (element != null)
                {
                    Single left = element.LeftMargin;
                    Single top = element.TopMargin;
                    Single right = element.RightMargin;
                    Single bottom = element.BottomMargin;
                    if (ChartDrawingHelpers.IsPointInRegion(x, y, left, top, right, bottom))
                    {
                        return new SeriesHitTest(plotArea, null, series, j);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Draws a line series. All segments are drawn first, clipped to the plot bounds, and then
        /// all markers on top of them.
        /// </summary>
        private void DrawLineSeries(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarLineSeries series, Int32 seriesIndex)
        {
            ScatterSeriesGroup group = CreateLineSeriesItems(graphics, coordinates, plotArea, series, seriesIndex);
            // The clip is narrowed to PlotBounds only for the segments. The graphics state is
            // restored afterwards, so the markers are not clipped to those bounds.
            System.Drawing.Drawing2D.GraphicsState gstate = graphics.Save();
            graphics.IntersectClip(coordinates.PlotBounds);
            Boolean singleColor = plotArea.Series.Count > 1 && !plotArea.VaryColorMultiSeries;
            for (Int32 i = 0; i < series.Count; i++)
            {
                ScatterSegment segment = group.Segments[i];
                if (segment != null)
                {
                    Single x = segment.Left;
                    Single y = segment.Top;
                    Single x2 = segment.Right;
                    Single y2 = segment.Bottom;
                    // Each segment's line style is resolved with the segment's slot index, and
                    // false is passed as the fourth argument.
                    Line line = styleProvider.ResolvePolarLineBorder(series, seriesIndex, i, false, singleColor);
                    ChartDrawingHelpers.DrawClippedLine(graphics, x, y, x2, y2, line);
                }
            }
            graphics.Restore(gstate);
            for (Int32 j = 0; j < series.Count; j++)
            {
                IndexedElement element = group.Points[j];
                if (element != null)
                {
                    Single left = element.LeftMargin;
                    Single top = element.TopMargin;
                    Single right = element.RightMargin;
                    Single bottom = element.BottomMargin;
                    // Marker styles are resolved with the same singleColor flag and
                    // ResolvePolarLinePointMarker call as in CreateLineSeriesItems, so the painted
                    // marker matches the box computed there. Each fill is released after use.
                    Line line = styleProvider.ResolvePolarLinePointBorder(series, seriesIndex, j, singleColor);
                    Fill fill = styleProvider.ResolvePolarLinePointFill(series, seriesIndex, j, singleColor);
                    Marker marker = styleProvider.ResolvePolarLinePointMarker(series, seriesIndex, j, singleColor);
                    ChartDrawingHelpers.FillMarker(graphics, left, top, right, bottom, marker, fill);
                    ChartDrawingHelpers.DrawMarker(graphics, left, top, right, bottom, marker, line);
                    fill.ReleaseResources(AntiAlias);
                }
            }
        }

        /// <summary>
        /// Draws the labels prepared by CreateLineSeriesItems. The geometry is rebuilt from the
        /// same inputs so that each label's position matches its marker. Points without a label
        /// element are skipped.
        /// </summary>
        private void DrawLineSeriesLabels(Graphics graphics, PolarCoordinates coordinates, PolarPlotArea plotArea, PolarLineSeries series, Int32 seriesIndex)
        {
            ScatterSeriesGroup group = CreateLineSeriesItems(graphics, coordinates, plotArea, series, seriesIndex);
            SeriesLabelRenderer labelRenderer = new SeriesLabelRenderer(false);
            labelRenderer.IsActive = AntiAlias;
            labelRenderer.FontScale = lineScale;
            for (Int32 i = 0; i < series.Count; i++)
            {
                PaddedTextElement label = group.Labels[i];
                if (label != null)
                {
                    Boolean formatted;
                    String text = ChartHelpers.GetPlotPointText(plotArea, series, i, out formatted);
                    labelRenderer.DrawSeriesLabel(graphics, label, text, styleProvider, series, seriesIndex, i, formatted);
                }
            }
        }

        #endregion
    }
}
