/*
 * Draws, measures and hit-tests the category labels and title of an index axis, for 2D plots
 * through a PlotContext and for 3D plots through a PlotContext2 plus a SelectionMode2 mode. The
 * constructors decide which context is set. Paint, RenderOrHitTestLabels, PaintTitle and
 * MeasureLabels read the 2D context. GetMetrics, PaintLabels, MeasureLabelBounds, MeasureTitleArea
 * and PaintRotatedTitle read the 3D one, so calling a method whose context was never set
 * dereferences null. Label text comes from series category names, from step values formatted as
 * dates with the pattern TryDetectDateFormat finds, or from multi-level category strings.
 * Multi-level labels are first sized per level by ComputeLevelOffsets, then drawn recursively by
 * DrawLevelLabels or DrawLevelLabels3D, which stack each level outward and draw separator lines at
 * group boundaries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using FarPoint.Win.Chart;

/// <summary>
/// Each method reads the axis as base.UseSolidFill cast to IndexAxis. MeasureTitle,
/// MeasureTitleArea, MeasureLabels and MeasureLabelBounds return RectangleF.Empty when that cast
/// gives null; the other methods dereference it without a check.
/// </summary>
internal class CategoryAxisRenderer : AxisPainterBase
{
    #region -Field-

    /// <summary>
    /// Series whose category names drive the labels, also passed to GetCategoryLabel and
    /// TryGetMultiLevelCategories; null when the instance is built without one or the plot area's
    /// first series is not a YSeries.
    /// </summary>
    private YSeries series;
    /// <summary>
    /// 2D mapping and step list; set only by the constructors that take a PlotContext and read by
    /// the 2D painting and measuring methods.
    /// </summary>
    private PlotContext context;
    /// <summary>
    /// 3D mapping, step list and depth points; set only by the constructors that take a
    /// PlotContext2.
    /// </summary>
    private PlotContext2 context3D;
    private YPlotArea plotArea;
    /// <summary>
    /// Selects the 3D layout. Multiple puts one label per category step along the wall, and Single
    /// puts one series name per depth point. PaintLabels, MeasureLabelBounds, MeasureTitleArea and
    /// PaintRotatedTitle produce nothing for any other value, while GetMetrics treats every
    /// non-Multiple value like Single.
    /// </summary>
    private SelectionMode2 mode;

    #endregion

    #region -Constructor-

    /// <summary>
    /// 2D constructor with a caller-supplied resolver: the private constructor stores plotArea and
    /// series, then the 2D context is stored; context3D stays null and mode keeps its default.
    /// </summary>
    internal CategoryAxisRenderer(IndexAxis axis, PlotContext context, ChartStyleResolver styleResolver, YPlotArea plotArea, YSeries series, bool flag)
        : this(axis, styleResolver, plotArea, series, flag)
    {
        this.context = context;
    }

    /// <summary>
    /// 3D counterpart of the constructor above: same chain, then context3D and mode are stored
    /// while context stays null.
    /// </summary>
    internal CategoryAxisRenderer(IndexAxis axis, PlotContext2 context3D, ChartStyleResolver styleResolver, YPlotArea plotArea, YSeries series, SelectionMode2 mode, bool flag)
        : this(axis, styleResolver, plotArea, series, flag)
    {
        this.context3D = context3D;
        this.mode = mode;
    }

    /// <summary>
    /// Gap added between stacked levels when MeasureLabels and MeasureLabelBounds total up
    /// multi-level labels. ComputeLevelOffsets adds a literal 10 instead of reading this field, so
    /// changing it alters measurement but not drawn positions.
    /// </summary>
    float levelSpacing = 10;

    /// <summary>
    /// 3D constructor without a series: series stays null, so TryDetectDateFormat returns false and
    /// category labels are requested with a null series.
    /// </summary>
    internal CategoryAxisRenderer(IndexAxis axis, PlotContext2 context3D, ChartStyleResolver styleResolver, YPlotArea plotArea, SelectionMode2 mode, bool flag)
        : base(axis, styleResolver, flag)
    {
        this.context3D = context3D;
        this.plotArea = plotArea;
        this.mode = mode;
    }

    /// <summary>
    /// Shared tail of the two constructors above; it stores only plotArea and series and leaves
    /// both contexts to the caller.
    /// </summary>
    private CategoryAxisRenderer(IndexAxis axis, ChartStyleResolver styleResolver, YPlotArea plotArea, YSeries series, bool flag)
        : base(axis, styleResolver, flag)
    {
        this.plotArea = plotArea;
        this.series = series;
    }

    /// <summary>
    /// Takes the plot area's first series when it is a YSeries, otherwise null; plotArea must be
    /// non-null because its Series is read before any constructor body runs.
    /// </summary>
    internal CategoryAxisRenderer(IndexAxis axis, YPlotArea plotArea, PlotContext context)
        : this(axis, plotArea, context, plotArea.Series != null && plotArea.Series.Count > 0 ? plotArea.Series[0] as YSeries : null)
    {
    }

    /// <summary>
    /// Builds its own ChartStyleResolver with flag false, and calls CaptureAxisStyle only after
    /// plotArea, series and context are set.
    /// </summary>
    internal CategoryAxisRenderer(IndexAxis axis, YPlotArea plotArea, PlotContext context, YSeries series)
        : base(axis, new ChartStyleResolver(), false)
    {
        this.plotArea = plotArea;
        this.series = series;
        this.context = context;
        CaptureAxisStyle();
    }

    /// <summary>
    /// 3D counterpart of the default-resolver constructors: picks the first series in the same way
    /// as the constructor above, stores context3D and mode, then captures the axis style.
    /// </summary>
    internal CategoryAxisRenderer(IndexAxis axis, YPlotArea plotArea, PlotContext2 context3D, SelectionMode2 mode)
        : base(axis, new ChartStyleResolver(), false)
    {
        this.plotArea = plotArea;
        this.mode = mode;
        this.series = plotArea.Series != null && plotArea.Series.Count > 0 ? plotArea.Series[0] as YSeries : null;
        this.context3D = context3D;
        CaptureAxisStyle();
    }

    #endregion

    #region -Internal Methods-

    /// <summary>
    /// Returns true with format and provider filled only when four things hold. The axis type must
    /// be Automatic or Date, and the first non-empty category name must convert to a DateTime
    /// through ChartHelpers.ToDateTimeValue. The first label formatter plugin must implement
    /// ILabelFormatter2. Finally, either its Parse call or a round-trip pattern search must leave a
    /// non-empty format. Callers pass an empty format and a null provider.
    /// </summary>
    internal bool TryDetectDateFormat(ref string format, ref IFormatProvider provider)
    {
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        YSeries firstSeries = null;
        string text = string.Empty;
        bool result = false;
        result = (axis.AxisType == IndexAxisType.Automatic || axis.AxisType == IndexAxisType.Date);
        if (result)
        {
            int index;
            // Composite series keep their names in child series, so the first child's category
            // names are examined.
            if (series is ICompositeSeries)
            {
                ICompositeSeries composite = (ICompositeSeries)series;
                firstSeries = composite.Series.Count > 0 ? (YSeries)composite.Series[0] : null;
            }
            else
                firstSeries = series;
            index = 0;
            // No series, or a series without category names, means no date format can be detected.
            if (firstSeries == null || firstSeries.CategoryNames.Count == 0)
                return false;
            // Scans for the first non-empty name: with names "", "", "x", the loop reads index 0
            // and 1, then takes "x" and stops. If every name is empty the loop ends with empty
            // text and result becomes false.
            text = firstSeries.CategoryNames[index];
            while (string.IsNullOrEmpty(text) && index < firstSeries.CategoryNames.Count)
            {
                text = firstSeries.CategoryNames[index];
                index++;
                if (!string.IsNullOrEmpty(text))
                    break;
            }
            result = !string.IsNullOrEmpty(text);
            if (result)
            {
                // Only the first registered formatter plugin is consulted; one that does not
                // implement ILabelFormatter2 leaves formatter null and result false.
                bool isFormatter2 = ChartModel.LabelFormatterPlugins[0].Formatter is FarPoint.Win.ILabelFormatter2;
                FarPoint.Win.ILabelFormatter2 formatter = isFormatter2 ? ChartModel.LabelFormatterPlugins[0].Formatter as FarPoint.Win.ILabelFormatter2 : null;
                object value = null;
                if (!string.IsNullOrEmpty(text))
                {
                    // Any exception from the conversion means the names are treated as non-dates
                    // and the method returns false at once.
                    try { value = ChartHelpers.ToDateTimeValue(text); }
                    catch { return false; }
                }
                result = (value != null && value is System.DateTime && formatter != null);
                if (result)
                {
                    // Parse reports the provider and format it recognised through its ref
                    // parameters.
                    try { formatter.Parse(text, ref provider, ref format); }
                    catch (FormatException)
                    {
                        // When the formatter cannot parse the text, every date-time pattern of a
                        // copy of the current culture's DateTimeFormatInfo is tried, and that copy
                        // becomes the returned provider.
                        System.Globalization.DateTimeFormatInfo info = (System.Globalization.DateTimeFormatInfo)System.Globalization.DateTimeFormatInfo.CurrentInfo.Clone();
                        foreach (string pattern in info.GetAllDateTimePatterns())
                        {
                            try
                            {
                                DateTime date = DateTime.ParseExact(text, pattern, info);
                                string formatted = date.ToString(pattern, info);
                                // A pattern is accepted only when formatting the parsed value
                                // reproduces the text exactly, so a pattern that parses but prints
                                // differently, for instance without leading zeros, is passed over;
                                // the first matching pattern wins.
                                if (formatted.Equals(text))
                                {
                                    provider = info;
                                    format = pattern;
                                    break;
                                }
                            }
                            catch (FormatException)
                            {
                                // Patterns that reject the text are skipped; if none matches,
                                // format stays empty.
                                continue;
                            }
                        }
                    }
                }
                // Success is judged only by whether some path produced a non-empty format,
                // regardless of the earlier checks' result.
                result = !string.IsNullOrEmpty(format);
            }
        }
        return result;
    }

    /// <summary>
    /// Painting discards the collected bounds; the zero hit coordinates matter only in Erase mode.
    /// </summary>
    public override void Paint(Graphics g, float scale)
    {
        RectangleF[] bounds;
        RenderLabels(g, scale, 0, 0, PaintMode.Paint, out bounds);
    }

    /// <summary>
    /// Same as RenderOrHitTestLabels with useDefaultHistogramLabel false, so a histogram without
    /// category names gets empty label text.
    /// </summary>
    public bool RenderLabels(Graphics g, float scale, float hitX, float hitY, PaintMode paintMode, out RectangleF[] bounds)
    {
        return RenderOrHitTestLabels(g, scale, hitX, hitY, paintMode, out bounds, false);
    }

    /// <summary>
    /// Draws or measures the labels for categories startIndex..endIndex at levels[levelIndex],
    /// recursing into every deeper level. Depth is levelCount - levelIndex - 1, so with three
    /// levels, level 0 has depth 2 and sits farthest from the ruler, while the last level has depth
    /// 0 next to it. Returns true as soon as a hit is found in hit-test mode, and each caller up
    /// the recursion returns true at once; otherwise bounds accumulates the union of every measured
    /// label.
    /// </summary>
    private bool DrawLevelLabels(StringCollection categories, List<int> levels, int levelIndex, Graphics g, float scale, float hitX, float hitY, PaintMode paintMode, ref Line separatorLine, float labelPosition, int startIndex, int endIndex, float verticalAlign, float horizontalAlign, bool paint, bool hitTest, ref RectangleF bounds, RectangleF rulerBounds, Tuple<float, float>[] levelOffsets)
    {
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        int levelCount = levels.Count;
        if (levelCount == 0)
            return false;
        int index = startIndex;
        bool isLastLevel = levelIndex == levels.Count - 1;
        // Each iteration handles one span of consecutive categories that share the same text at
        // this level, then jumps past it.
        while (index <= endIndex)
        {
            int spanEnd;
            string text;
            // On the last level the search is capped at index itself, so every category gets its
            // own label; outer levels may extend as far as endIndex.
            spanEnd = ChartHelpers.FindLevelSpanEnd(categories, levels[levelIndex], index, isLastLevel ? index : endIndex, out text);
            if (!isLastLevel && levelIndex + 1 < levels.Count)
            {
                // Deeper levels are handled first, limited to this span, so a hit among them
                // short-circuits before this level's label is measured.
                if (DrawLevelLabels(categories, levels, levelIndex + 1, g, scale, hitX, hitY, paintMode, ref separatorLine, labelPosition, index, spanEnd, verticalAlign, horizontalAlign, paint, hitTest, ref bounds, rulerBounds, levelOffsets))
                    return true;
            }
            // Position along the axis is the category index mapped through ToDisplayX then
            // ToValueY. A span is centred between its first and last category, for example a span
            // 2..5 sits halfway between the positions of 2 and 5.
            float position = context.ToValueY(context.ToDisplayX(index));
            if (index != spanEnd)
            {
                float endPosition = context.ToValueY(context.ToDisplayX(spanEnd));
                position = (position + endPosition) / 2;
            }
            bool vertical = this.plotArea.Vertical;
            if (vertical)
            {
                int depth = levelCount - levelIndex - 1;
                // Distance across the axis comes from the level band for this depth in
                // levelOffsets, measured from labelPosition.
                float offset = AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, labelPosition, vertical, depth);
                // The last argument is -1 for the innermost level and 0 for outer levels;
                // DrawLabelText receives the same value so drawing matches measurement.
                RectangleF labelBounds = MeasureLabel(g, position, offset, text, 0.5f, verticalAlign, depth == 0 ? -1 : 0);
                if (paint)
                {
                    DrawLabelText(g, labelBounds, text, scale, depth == 0 ? -1 : 0);
                    if (!isLastLevel && depth != 0)
                    {
                        // The separator style is resolved once and shared through ref across the
                        // whole recursion and the caller, which reuses it for the closing line.
                        if (separatorLine == null)
                            separatorLine = SolidFillColor.ResolveIndexAxisRulerLine(axis);
                        // The separator lies halfway between the span's last category and the next
                        // one, i.e. on the group boundary; for span 2..5 it falls between 5 and 6.
                        position = context.ToValueY(context.ToDisplayX(spanEnd));
                        float nextPosition = context.ToValueY(context.ToDisplayX(spanEnd + 1));
                        position = (position + nextPosition) / 2;
                        // At depth 1 the line starts at the ruler edge, deeper levels start at
                        // their own band offset, and every line ends at the offset of the next
                        // depth outward.
                        float start = depth == 1 ? rulerBounds.Y : AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, rulerBounds.Y, vertical, depth);
                        float end = AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, rulerBounds.Y, vertical, depth + 1);
                        ChartDrawingHelpers.DrawClippedLine(g, position, start, position, end, separatorLine);
                    }
                }
                else
                {
                    // In measure and hit-test modes nothing is drawn. RectangleF.Empty marks that
                    // no label has been seen yet, so the first label is not unioned with the
                    // origin.
                    if (bounds.IsEmpty)
                        bounds = labelBounds;
                    else
                        bounds = RectangleF.Union(bounds, labelBounds);
                    if (hitTest && labelBounds.Contains(hitX, hitY))
                        return true;
                }
            }
            else
            {
                // Horizontal plots mirror the vertical case: levels stack along x and outer levels
                // use rotation argument 1 instead of 0.
                int depth = levels.Count - levelIndex - 1;
                float offset = AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, labelPosition, vertical, depth);
                RectangleF labelBounds = MeasureLabel(g, offset, position, text, horizontalAlign, 0.5f, vertical, depth == 0 ? -1 : 1);
                if (paint)
                {
                    DrawLabelText(g, labelBounds, text, scale, depth == 0 ? -1 : 1);
                    if (!isLastLevel && depth != 0)
                    {
                        if (separatorLine == null)
                            separatorLine = SolidFillColor.ResolveIndexAxisRulerLine(axis);
                        position = context.ToValueY(context.ToDisplayX(spanEnd));
                        float nextPosition = context.ToValueY(context.ToDisplayX(spanEnd + 1));
                        position = (position + nextPosition) / 2;
                        float start = depth == 1 ? rulerBounds.X : AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, rulerBounds.X, vertical, depth);
                        float end = AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, rulerBounds.X, vertical, depth + 1);
                        // Here the separator runs horizontally across the level bands at the group
                        // boundary.
                        ChartDrawingHelpers.DrawClippedLine(g, start, position, end, position, separatorLine);
                    }
                }
                else
                {
                    if (bounds.IsEmpty)
                        bounds = labelBounds;
                    else
                        bounds = RectangleF.Union(bounds, labelBounds);
                    if (hitTest && labelBounds.Contains(hitX, hitY))
                        return true;
                }
            }
            // Continue with the first category after the span, so spans never overlap.
            index = spanEnd + 1;
        }
        return false;
    }

    /// <summary>
    /// Computes, for each depth, where that level's band starts across the axis and how thick it
    /// is, as (start, extent) pairs indexed by depth. Each start is the previous start plus the
    /// previous extent plus 10. For example, extents of 12, 20 and 15 for depths 0, 1 and 2 give
    /// (0,12), (22,20) and (52,15).
    /// </summary>
    private Tuple<float, float>[] ComputeLevelOffsets(Graphics g, StringCollection categories, int count, List<int> levels, float verticalAlign, float horizontalAlign)
    {
        // Without a supplied Graphics, one is created from the current device context and disposed
        // before returning; a supplied Graphics is left to its owner.
        bool ownsGraphics = g == null;
        if (g == null)
        {
            g = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
        }
        int levelCount = levels.Count;
        Tuple<float, float>[] offsets = new Tuple<float, float>[levelCount];
        int level = levelCount - 1;
        RectangleF labelBounds;
        string text;
        // Looping from the last level down makes depth rise from 0, so offsets[depth - 1] is
        // always filled before offsets[depth] reads it.
        for (; level >= 0; level--)
        {
            // Each level's extent is the largest label among all count categories: the height on
            // vertical plots, the width otherwise.
            float maxExtent = 0;
            int depth = levelCount - level - 1;
            for (int index = 0; index < count; index++)
            {
                // Each category is looked up alone (start and end both index), so the text is that
                // category's label at this level.
                ChartHelpers.FindLevelSpanEnd(categories, levels[level], index, index, out text);
                if (plotArea.Vertical)
                {
                    labelBounds = MeasureLabel(g, 0, 0, text, 0.5f, verticalAlign, depth == 0 ? -1 : 0);
                    maxExtent = Math.Max(maxExtent, labelBounds.Height);
                }
                else
                {
                    labelBounds = MeasureLabel(g, 0, 0, text, horizontalAlign, 0.5f, plotArea.Vertical, depth == 0 ? -1 : 1);
                    maxExtent = Math.Max(maxExtent, labelBounds.Width);
                }
            }
            if (depth == 0)
                offsets[0] = new Tuple<float, float>(0, maxExtent);
            else
            {
                // Worked case: with offsets[0] = (0,12) and a maxExtent of 20, depth 1 becomes (0
                // + 12 + 10, 20) = (22,20).
                offsets[depth] = new Tuple<float, float>(offsets[depth - 1].Item1 + offsets[depth - 1].Item2 + 10, maxExtent);
            }
        }
        if (ownsGraphics)
            g.Dispose();
        return offsets;
    }

    /// <summary>
    /// Main 2D routine for painting, measuring and hit-testing labels. It returns true with bounds
    /// null when a label contains the hit point, and otherwise false with the union of label
    /// bounds.
    /// </summary>
    public bool RenderOrHitTestLabels(Graphics g, float scale, float hitX, float hitY, PaintMode paintMode, out RectangleF[] bounds, bool useDefaultHistogramLabel)
    {
        // The base painting runs first, in every mode.
        base.Paint(g, scale);
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        int stepCount = context.Steps.Count;
        List<int> levels = new List<int>();
        StringCollection categories = null;
        bool multiLevel = false;
        // Multi-level layout is tried only on non-date scales; unlike MeasureLabels this path does
        // not check axis.MultiLevel, so the result of TryGetMultiLevelCategories alone decides.
        if (!context.Scale.UseDateValues)
            multiLevel = ChartHelpers.TryGetMultiLevelCategories(axis, stepCount, series, levels, out categories);
        int levelCount = multiLevel ? levels.Count : 1;
        if (multiLevel)
        {
            levelCount = levels.Count;
        }
        double axisValue;
        float direction;
        // The sign of direction sets alignment: a negative direction gives vertical alignment 0
        // and horizontal 1, anything else gives 1 and 0.
        AxisLayoutHelper.GetIndexAxisPosition(axis, context, out axisValue, out direction);
        float verticalAlign = direction < 0 ? 0 : 1;
        float horizontalAlign = direction < 0 ? 1 : 0;
        // Paint draws, Erase hit-tests, and any other mode only measures.
        bool paint = paintMode == PaintMode.Paint;
        bool hitTest = paintMode == PaintMode.Erase;
        RectangleF union = RectangleF.Empty;
        string format = string.Empty;
        IFormatProvider provider = null;
        // Date detection runs only on date scales whose axis has no LabelFormatter of its own;
        // otherwise the method is not called and the flag stays false.
        bool useDateFormat = context.Scale.UseDateValues && axis.LabelFormatter == null ? TryDetectDateFormat(ref format, ref provider) : false;
        // The label row is the crossing value converted to pixels, pushed out by FontScale *
        // direction * (RulerOffset + LabelOffset), then converted back; with FontScale 1,
        // direction -1, RulerOffset 4 and LabelOffset 3 it moves 7 pixels to the negative side.
        float labelPosition = context.ToValueX(context.ToPixels(axisValue, false) + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.LabelOffset));
        if (multiLevel)
        {
            Line separatorLine = null;
            // Ruler edges give the rectangle from which separator lines start.
            Chart2DRenderer.GetRulerPositions(context, axis, plotArea.Vertical, out double rulerValue, out float rulerOffset, out float left, out float top, out float right, out float bottom, ((LabelTextRenderer)this).FontScale);
            RectangleF rulerBounds = new RectangleF(left, top, right - left, bottom - top);
            int levelsCount = levels.Count;
            // Offsets for every level are needed before drawing because DrawLevelLabels places
            // each level by its band offset.
            Tuple<float, float>[] levelOffsets = ComputeLevelOffsets(g, categories, stepCount, levels, verticalAlign, horizontalAlign);
            // Recursion starts at the outermost level over all steps; a hit stops everything.
            if (DrawLevelLabels(categories, levels, 0, g, scale, hitX, hitY, paintMode, ref separatorLine, labelPosition, 0, stepCount - 1, verticalAlign, horizontalAlign, paint, hitTest, ref union, rulerBounds, levelOffsets))
            {
                bounds = null;
                return true;
            }
            else
            {
                // After the groups, one more line from the ruler out to the full stack extent (the
                // offset for levelsCount) closes the outer edge, drawn only when painting and with
                // more than one level.
                if (paint && levelCount > 1)
                {
                    if (separatorLine == null)
                    {
                        separatorLine = SolidFillColor.ResolveIndexAxisRulerLine(axis);
                    }
                    if (plotArea.Vertical)
                    {
                        float end = AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, rulerBounds.Y, plotArea.Vertical, levelsCount);
                        ChartDrawingHelpers.DrawClippedLine(g, rulerBounds.X, rulerBounds.Y, rulerBounds.X, end, separatorLine);
                    }
                    else
                    {
                        float end = AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, rulerBounds.X, plotArea.Vertical, levelsCount);
                        ChartDrawingHelpers.DrawClippedLine(g, rulerBounds.X, rulerBounds.Bottom, end, rulerBounds.Bottom, separatorLine);
                    }
                }
            }
        }
        else
        {
            // Single-level layout: one label per step.
            foreach (double step in context.Steps)
            {
                float position = context.ToValueY(context.ToDisplayX(step));
                string text;
                // Date steps are OLE Automation date values; without a detected format, negative
                // steps get empty text.
                if (context.Scale.UseDateValues)
                {
                    if (useDateFormat)
                    {
                        DateTime date = DateTime.FromOADate(step);
                        text = date.ToString(format, provider);
                    }
                    else
                        text = step < 0 ? string.Empty : ChartHelpers.GetCategoryLabel(axis, step, null, -1);
                }
                else
                {
                    // nameCount decides whether GetCategoryLabel receives the step itself or step
                    // + 1.
                    int nameCount = series != null ? series.CategoryNames.Count : 0;
                    // For composite series the first child counts. An IStringArrayProvider child
                    // with empty CategoryNames counts as 0, and otherwise the length of GetNames
                    // is used.
                    if (series is ICompositeSeries)
                    {
                        ICompositeSeries composite = (ICompositeSeries)series;
                        if (composite.Series.Count > 0)
                        {
                            Series first = composite.Series[0];
                            if (first is IStringArrayProvider)
                            {
                                if (((YSeries)first).CategoryNames.Count == 0)
                                    nameCount = 0;
                                else
                                {
                                    IStringArrayProvider names = first as IStringArrayProvider;
                                    nameCount = names.GetNames().Length;
                                }
                            }
                            else if (first is YSeries)
                            {
                                nameCount = ((YSeries)first).CategoryNames.Count;
                            }
                        }
                    }
                    else if (series is IMixSeries)
                    {
                        IMixSeries mix = (IMixSeries)series;
                        if (mix.Series.Count > 0)
                            nameCount = ((YSeries)mix.Series[0]).CategoryNames.Count;
                    }
                    else if (series is IStringArrayProvider)
                    {
                        // A provider whose only name is an empty string counts as having no names.
                        IStringArrayProvider names = series as IStringArrayProvider;
                        nameCount = names.GetNames().Length;
                        if (names.GetNames().Length == 1 && names.GetNames()[0].Equals(string.Empty))
                        {
                            nameCount = 0;
                        }
                    }
                    // Without names, histograms get "1" or empty text depending on
                    // useDefaultHistogramLabel, and other series pass step + 1, so step 0 asks for
                    // the label of 1.
                    if (nameCount == 0)
                    {
                        if (series is HistogramSeries)
                        {
                            if (useDefaultHistogramLabel)
                            {
                                text = "1";
                            }
                            else
                            {
                                text = "";
                            }
                        }
                        else
                            text = ChartHelpers.GetCategoryLabel(axis, step + 1, series, -1);
                    }
                    else
                        text = ChartHelpers.GetCategoryLabel(axis, step, series, -1);
                }
                // Vertical plots centre each label on its position horizontally and place it on
                // the label row.
                if (plotArea.Vertical)
                {
                    RectangleF labelBounds = MeasureLabel(g, position, labelPosition, text, 0.5f, verticalAlign, -1);
                    if (paint)
                    {
                        DrawLabelText(g, labelBounds, text, scale, -1);
                    }
                    else
                    {
                        if (union.IsEmpty)
                            union = labelBounds;
                        else
                            union = RectangleF.Union(union, labelBounds);
                        // A hit ends the pass immediately with bounds null.
                        if (hitTest && labelBounds.Contains(hitX, hitY))
                        {
                            bounds = null;
                            return true;
                        }
                    }
                }
                else
                {
                    // Horizontal plots swap the coordinates: the label row is x and the category
                    // position is y.
                    RectangleF labelBounds = MeasureLabel(g, labelPosition, position, text, horizontalAlign, 0.5f, plotArea.Vertical, -1);
                    if (paint)
                    {
                        DrawLabelText(g, labelBounds, text, scale, -1);
                    }
                    else
                    {
                        if (union.IsEmpty)
                            union = labelBounds;
                        else
                            union = RectangleF.Union(union, labelBounds);
                        if (hitTest && labelBounds.Contains(hitX, hitY))
                        {
                            bounds = null;
                            return true;
                        }
                    }
                }
            }
        }
        // A single-element array holding the union; in Paint mode it stays Empty because bounds
        // are collected only when not painting.
        bounds = new RectangleF[] { union };
        return false;
    }

    /// <summary>
    /// Places the title centrally along the axis and beyond the labels across it.
    /// </summary>
    public override void PaintTitle(Graphics g, float scale)
    {
        base.PaintTitle(g, scale);
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        double axisValue;
        float direction;
        AxisLayoutHelper.GetIndexAxisPosition(axis, context, out axisValue, out direction);
        float verticalAlign = direction < 0 ? 0 : 1;
        float horizontalAlign = direction < 0 ? 1 : 0;
        // The centre is 0.5 mapped through ToDisplayX without the second-argument adjustment and
        // then ToValueY; the offset uses TitleOffset rather than LabelOffset.
        float center = context.ToValueY(context.ToDisplayX(0.5, false));
        float position = context.ToValueX(context.ToPixels(axisValue, false) + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset));
        string title = axis.Title;
        if (plotArea.Vertical)
        {
            RectangleF titleBounds = MeasureTitle(g, center, position, title, 0.5f, verticalAlign);
            DrawTitle(g, titleBounds, title, scale);
        }
        else
        {
            RectangleF titleBounds = MeasureTitle(g, position, center, title, horizontalAlign, 0.5f);
            DrawTitle(g, titleBounds, title, scale);
        }
    }

    /// <summary>
    /// Returns only the size of the title, measured at the origin, or Empty when the axis is
    /// missing, hidden or untitled.
    /// </summary>
    internal RectangleF MeasureTitle(Graphics g)
    {
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        if (axis == null || !axis.TitleVisible || string.IsNullOrEmpty(axis.Title))
            return RectangleF.Empty;
        // Direction is fixed at 0, which gives vertical alignment 1 and horizontal alignment 0, as
        // a non-negative direction does in PaintTitle.
        float direction = 0;
        float verticalAlign = direction < 0 ? 0 : 1;
        float horizontalAlign = direction < 0 ? 1 : 0;
        string title = axis.Title;
        // A missing title font is replaced with Arial 9, and the assignment persists for later
        // painting.
        if (TitleFont == null)
            TitleFont = new Font("Arial", 9);
        RectangleF titleBounds = RectangleF.Empty;
        if (plotArea.Vertical)
        {
            titleBounds = MeasureTitle(g, 0, 0, title, 0.5f, verticalAlign);
        }
        else
        {
            titleBounds = MeasureTitle(g, 0, 0, title, horizontalAlign, 0.5f);
        }
        return titleBounds;
    }

    /// <summary>
    /// 3D title rectangle, positioned as PaintRotatedTitle places it; Empty for a missing axis,
    /// hidden or empty title, or a mode other than Multiple or Single.
    /// </summary>
    internal RectangleF MeasureTitleArea(Graphics g)
    {
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        if (axis == null || !axis.TitleVisible || string.IsNullOrEmpty(axis.Title))
            return RectangleF.Empty;
        bool rotationValid = ChartRenderer2.IsYRotationValid(plotArea);
        bool facing = ChartRenderer2.IsYPlotAreaFacing(plotArea);
        bool near = axis.Location == AxisLocation.Near;
        if (mode == SelectionMode2.Multiple)
        {
            double wallValue, depthValue;
            float direction, wallOffset, depthOffset;
            AxisLayoutHelper.GetIndexWallLayout(plotArea, context3D, axis, out wallValue, out direction, out wallOffset, out depthValue, out depthOffset);
            // == binds tighter than ^, so on horizontal plots align is 1 when a non-negative
            // direction differs from (facing == rotationValid). With direction -1, facing true and
            // rotationValid false, both sides are false and align is 0.
            float align = plotArea.Vertical ? (direction < 0 ? 0 : 1) : (!(direction < 0) ^ facing == rotationValid ? 1 : 0);
            // x is the middle of the category range, y is the wall pushed out by FontScale *
            // direction * (RulerOffset + TitleOffset), and z is the wall's depth position.
            float x = context3D.ToDisplayX(0.5, false);
            float y = context3D.ToPixels(wallValue, false) + wallOffset + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset);
            float z = context3D.ToDisplayY(depthValue, false) + depthOffset;
            string title = axis.Title;
            if (string.IsNullOrEmpty(title))
                return RectangleF.Empty;
            else
            {
                if (plotArea.Vertical)
                    return MeasureTextIfHandle(x, y, z, title, 0.5f, align);
                else
                    return MeasureTextIfHandle(y, x, z, title, align, 0.5f);
            }
        }
        else if (mode == SelectionMode2.Single)
        {
            double xValue, yValue;
            float xDirection, yDirection, xOffset, yOffset;
            // Single mode places the title by the side wall that GetSideWallOffsets picks for the
            // near or far location.
            GetSideWallOffsets(near, out xValue, out yValue, out xDirection, out yDirection, out xOffset, out yOffset);
            // Near titles align at 0, far titles at 1.
            float align = near ? 0 : 1;
            float x = context3D.ToDisplayX(xValue, false) + xOffset + ((LabelTextRenderer)this).FontScale * xDirection * (axis.RulerOffset + axis.TitleOffset);
            float y = context3D.ToPixels(yValue, false) + yOffset + ((LabelTextRenderer)this).FontScale * yDirection * (axis.RulerOffset + axis.TitleOffset);
            float z = context3D.ToDisplayY(0.5, false);
            string title = axis.Title;
            if (string.IsNullOrEmpty(title))
                return RectangleF.Empty;
            else
            {
                if (plotArea.Vertical)
                    return MeasureTextIfHandle(x, y, z, title, 0.5f, align);
                else
                    return MeasureTextIfHandle(y, x, z, title, align, 0.5f);
            }
        }
        else
            return RectangleF.Empty;
    }

    /// <summary>
    /// Approximate 2D label extent. It returns a rectangle whose X is the first non-zero label
    /// position and whose Y is the label row; its width and height are the largest label width and
    /// height seen, not an exact union.
    /// </summary>
    internal RectangleF MeasureLabels(Graphics g, PaintMode paintMode, out double axisValue)
    {
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        axisValue = 0;
        if (axis == null || !axis.LabelVisible)
            return RectangleF.Empty;
        double value;
        float direction;
        AxisLayoutHelper.GetIndexAxisPosition(axis, context, out value, out direction);
        axisValue = value;
        float verticalAlign = direction < 0 ? 0 : 1;
        float horizontalAlign = direction < 0 ? 1 : 0;
        string format = string.Empty;
        IFormatProvider provider = null;
        bool useDateFormat = context.Scale.UseDateValues && axis.LabelFormatter == null ? TryDetectDateFormat(ref format, ref provider) : false;
        // Same label row as RenderOrHitTestLabels, from the same offset formula.
        float labelPosition = context.ToValueX(context.ToPixels(value, false) + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.LabelOffset));
        float maxWidth = 0;
        float maxHeight = 0;
        float firstPosition = 0;
        float top = labelPosition;
        List<int> levels = new List<int>();
        bool multiLevel = false;
        StringCollection categories = null;
        // Here multi-level layout also requires axis.MultiLevel in addition to a non-date scale.
        if (axis.MultiLevel && !context.Scale.UseDateValues)
            multiLevel = ChartHelpers.TryGetMultiLevelCategories(axis, context.Steps.Count, series, levels, out categories);
        int levelCount = multiLevel ? levels.Count : 1;
        foreach (double step in context.Steps)
        {
            float position = context.ToValueY(context.ToDisplayX(step));
            // A position of exactly 0 is treated as unset, so firstPosition comes from the first
            // step whose position is non-zero.
            if (firstPosition == 0)
                firstPosition = position;
            string text;
            RectangleF labelBounds;
            if (context.Scale.UseDateValues)
            {
                if (useDateFormat)
                    text = DateTime.FromOADate(step).ToString(format, provider);
                else
                    text = step < 0 ? string.Empty : ChartHelpers.GetCategoryLabel(axis, step, null, -1);
            }
            else
            {
                // Composite and mix series take the first child's CategoryNames count; there is no
                // histogram case here, so a histogram without names is measured with the step + 1
                // label.
                int nameCount = series != null ? series.CategoryNames.Count : 0;
                if (series is ICompositeSeries || series is IMixSeries)
                {
                    IList<Series> children = new SeriesCollection();
                    if (series is ICompositeSeries)
                        children = ((ICompositeSeries)series).Series;
                    else
                        children = ((IMixSeries)series).Series;
                    if (children.Count > 0)
                        nameCount = ((YSeries)children[0]).CategoryNames.Count;
                }
                if (nameCount == 0)
                {
                    text = ChartHelpers.GetCategoryLabel(axis, step + 1, series, -1);
                }
                else
                    text = ChartHelpers.GetCategoryLabel(axis, step, series, -1);
            }
            labelBounds = RectangleF.Empty;
            if (multiLevel)
            {
                float totalWidth = 0;
                float totalHeight = 0;
                for (int level = 0; level < levels.Count; level++)
                {
                    // The step is truncated to int to index the multi-level categories.
                    ChartHelpers.FindLevelSpanEnd(categories, levels[level], (int)step, (int)step, out text);
                    if (plotArea.Vertical)
                        labelBounds = MeasureLabel(g, position, labelPosition, text, 0.5f, verticalAlign, level == levels.Count - 1 ? -1 : 0);
                    else
                        labelBounds = MeasureLabel(g, labelPosition, position, text, horizontalAlign, 0.5f, plotArea.Vertical, level == levels.Count - 1 ? -1 : 1);
                    totalWidth += labelBounds.Width;
                    totalHeight += labelBounds.Height;
                }
                // Levels are summed along the stacking direction with levelSpacing between them:
                // vertical levels of height 12 and 14 total 12 + 14 + 10 = 36.
                if (levelCount > 1)
                {
                    if (plotArea.Vertical)
                        totalHeight += levelSpacing * (levelCount - 1);
                    else
                        totalWidth += levelSpacing * (levelCount - 1);
                }
                if (totalWidth > maxWidth)
                    maxWidth = totalWidth;
                if (totalHeight > maxHeight)
                    maxHeight = totalHeight;
            }
            else if (plotArea.Vertical)
                labelBounds = MeasureLabel(g, position, labelPosition, text, 0.5f, verticalAlign, -1);
            else
                labelBounds = MeasureLabel(g, labelPosition, position, text, horizontalAlign, 0.5f, plotArea.Vertical, -1);
            // The last measured rectangle is also compared; in multi-level mode that is the
            // innermost level's rectangle.
            if (labelBounds.Width > maxWidth)
                maxWidth = labelBounds.Width;
            if (labelBounds.Height > maxHeight)
                maxHeight = labelBounds.Height;
        }
        return new RectangleF(firstPosition, top, maxWidth, maxHeight);
    }

    /// <summary>
    /// Union of 3D label rectangles: category labels in Multiple mode and series names in Single
    /// mode, Empty otherwise or when labels are hidden.
    /// </summary>
    internal RectangleF MeasureLabelBounds(Graphics g, out double axisValue)
    {
        axisValue = 0;
        RectangleF labelBounds = RectangleF.Empty;
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        if (axis == null || !axis.LabelVisible)
            return RectangleF.Empty;
        RectangleF union = RectangleF.Empty;
        if (mode == SelectionMode2.Multiple)
        {
            float x, y, z, alignX, alignY;
            // GetMetrics fixes y, z and alignment; x is replaced for each step.
            GetMetrics(out x, out y, out z, out alignX, out alignY, out axisValue);
            string format = string.Empty;
            IFormatProvider provider = null;
            // Detection runs without the date-scale and LabelFormatter checks used in 2D; its
            // result is applied only on date scales.
            bool useDateFormat = TryDetectDateFormat(ref format, ref provider);
            bool multiLevel = false;
            List<int> levels = new List<int>();
            StringCollection categories = null;
            if (!context3D.Scale.UseDateValues)
                multiLevel = ChartHelpers.TryGetMultiLevelCategories(axis, context3D.Steps.Count, series, levels, out categories);
            for (int index = 0, count = context3D.Steps.Count; index < count; index++)
            {
                double step = context3D.Steps[index];
                x = context3D.ToDisplayX(step);
                string text;
                if (multiLevel)
                {
                    labelBounds = RectangleF.Empty;
                    RectangleF levelBounds;
                    for (int level = 0; level < levels.Count; level++)
                    {
                        ChartHelpers.FindLevelSpanEnd(categories, levels[level], index, index, out text);
                        if (plotArea.Vertical)
                            levelBounds = MeasureText(x, y, z, text, alignX, alignY, level == levels.Count - 1 ? -1 : 0);
                        else
                            levelBounds = MeasureText(y, x, z, text, alignX, alignY, level == levels.Count - 1 ? -1 : 1);
                        // The first level sets the rectangle, and each further level grows it
                        // along the stacking direction by its own size plus levelSpacing, keeping
                        // the first level's origin.
                        if (labelBounds.IsEmpty)
                            labelBounds = levelBounds;
                        else if (plotArea.Vertical)
                            labelBounds.Height += levelBounds.Height + levelSpacing;
                        else
                            labelBounds.Width += levelBounds.Width + levelSpacing;
                    }
                }
                else
                {
                    if (context3D.Scale.UseDateValues)
                    {
                        if (useDateFormat)
                            text = DateTime.FromOADate(step).ToString(format, provider);
                        else
                            text = step < 0 ? string.Empty : ChartHelpers.GetCategoryLabel(axis, step, null, -1);
                    }
                    else
                        text = ChartHelpers.GetCategoryLabel(axis, step, series, -1);
                    if (plotArea.Vertical)
                        labelBounds = MeasureText(x, y, z, text, alignX, alignY, -1);
                    else
                        labelBounds = MeasureText(y, x, z, text, alignX, alignY, -1);
                }
                if (union.IsEmpty)
                    union = labelBounds;
                else
                    union = RectangleF.Union(union, labelBounds);
            }
        }
        else if (mode == SelectionMode2.Single)
        {
            float x, y, z, alignX, alignY;
            GetMetrics(out x, out y, out z, out alignX, out alignY, out axisValue);
            // Each depth point's integer part indexes plotArea.Series, so 2.7 names series 2; an
            // index outside the collection gives an empty name.
            for (int index = 0, count = context3D.Points.Count; index < count; index++)
            {
                double point = context3D.Points[index];
                z = context3D.ToDisplayY(point);
                int seriesIndex = (int)point;
                string name = 0 <= seriesIndex && seriesIndex < plotArea.Series.Count ? ChartHelpers.GetSeriesNameForAxis(axis, (YSeries)plotArea.Series[seriesIndex]) : "";
                if (plotArea.Vertical)
                    labelBounds = MeasureText(x, y, z, name, alignX, alignY, -1);
                else
                    labelBounds = MeasureText(y, x, z, name, alignX, alignY, -1);
                if (union.IsEmpty)
                    union = labelBounds;
                else
                    union = RectangleF.Union(union, labelBounds);
            }
        }
        return union;
    }

    /// <summary>
    /// Convenience overload that drops the crossing value.
    /// </summary>
    public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY)
    {
        double axisValue = 0;
        GetMetrics(out x, out y, out z, out alignX, out alignY, out axisValue);
    }

    /// <summary>
    /// Returns the fixed coordinates and alignment for 3D labels. In Multiple mode y and z come
    /// from the wall layout and x is left for the caller; otherwise x and y come from the side wall
    /// and z is left for the caller. axisValue reports the wall value or the side-wall x value.
    /// </summary>
    public override void GetMetrics(out float x, out float y, out float z, out float alignX, out float alignY, out double axisValue)
    {
        axisValue = 0;
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        if (mode == SelectionMode2.Multiple)
        {
            double wallValue, depthValue;
            float wallOffset, depthOffset;
            // alignY first receives the direction, which pushes y outward, and is overwritten with
            // the final alignment below.
            AxisLayoutHelper.GetIndexWallLayout(plotArea, context3D, axis, out wallValue, out alignY, out wallOffset, out depthValue, out depthOffset);
            axisValue = wallValue;
            y = context3D.ToPixels(wallValue, false) + wallOffset + ((LabelTextRenderer)this).FontScale * alignY * (axis.RulerOffset + axis.LabelOffset);
            z = context3D.ToDisplayY(depthValue, false) + depthOffset;
            x = 0f;
            bool facing = ChartRenderer2.IsYPlotAreaFacing(plotArea);
            bool rotationValid = ChartRenderer2.IsYRotationValid(plotArea);
            // Same alignment rule as MeasureTitleArea; the axis direction gets the alignment and
            // the other axis is centred at 0.5.
            float align = plotArea.Vertical ? (alignY < 0 ? 0 : 1) : (!(alignY < 0) ^ facing == rotationValid ? 1 : 0);
            if (plotArea.Vertical)
            {
                alignX = 0.5f;
                alignY = align;
            }
            else
            {
                alignX = align;
                alignY = 0.5f;
            }
        }
        else
        {
            bool near = axis.Location == AxisLocation.Near;
            double xValue, yValue;
            float xOffset, yOffset;
            // alignX and alignY first receive the side-wall directions, which drive the offsets,
            // then become 0.5 and the near or far alignment.
            GetSideWallOffsets(near, out xValue, out yValue, out alignX, out alignY, out xOffset, out yOffset);
            axisValue = xValue;
            float align = near ? 0 : 1;
            x = context3D.ToDisplayX(xValue, false) + xOffset + ((LabelTextRenderer)this).FontScale * alignX * (axis.RulerOffset + axis.LabelOffset);
            y = context3D.ToPixels(yValue, false) + yOffset + ((LabelTextRenderer)this).FontScale * alignY * (axis.RulerOffset + axis.LabelOffset);
            z = 0;
            alignX = 0.5f;
            alignY = align;
        }
    }

    /// <summary>
    /// 3D counterpart of DrawLevelLabels with the same span recursion and depth numbering; it only
    /// draws, returning no hit information. lineGraphics is created on first use and handed back
    /// through ref for the caller to dispose.
    /// </summary>
    private void DrawLevelLabels3D(StringCollection categories, List<int> levels, int levelIndex, int startIndex, int endIndex, ref Line separatorLine, ref Graphics lineGraphics, float scale, bool horizontal, float y, float z, float alignX, float alignY, RectangleF rulerBounds, Tuple<float, float>[] levelOffsets)
    {
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        int levelCount = levels.Count;
        if (levelCount == 0)
            return;
        int index = startIndex;
        bool isLastLevel = levelIndex == levels.Count - 1;
        while (index <= endIndex)
        {
            int spanEnd;
            string text;
            // As in 2D, the last level is limited to one category per span.
            spanEnd = ChartHelpers.FindLevelSpanEnd(categories, levels[levelIndex], index, isLastLevel ? index : endIndex, out text);
            if (!isLastLevel && levelIndex + 1 < levels.Count)
            {
                DrawLevelLabels3D(categories, levels, levelIndex + 1, index, spanEnd, ref separatorLine, ref lineGraphics, scale, horizontal, y, z, alignX, alignY, rulerBounds, levelOffsets);
            }
            // Position along the axis in display x, centred across a multi-category span.
            float position = context3D.ToDisplayX(index);
            float nextPosition;
            if (index != spanEnd)
            {
                nextPosition = context3D.ToDisplayX(spanEnd);
                position = (position + nextPosition) / 2;
            }
            // When UseSolidFill is set, each label gets a pick colour for its category index
            // through Renderer3D.GetAxisLabelPickColor, and separator lines are skipped.
            if (((LabelTextRenderer)this).UseSolidFill)
            {
                ((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(plotArea, axis, 216172782113783808, index);
            }
            if (!horizontal)
            {
                int depth = levelCount - levelIndex - 1;
                // Labels are measured at the base row and then shifted by their band offset:
                // upward (Y minus offset) on vertical plots, rightward (X plus offset) on
                // horizontal ones.
                RectangleF labelBounds = MeasureText(position, y, z, text, alignX, alignY, depth == 0 ? -1 : 0);
                float offset = AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, 0, !horizontal, depth);
                labelBounds = new RectangleF(labelBounds.X, labelBounds.Y - offset, labelBounds.Width, labelBounds.Height);
                DrawLabel(labelBounds, text, context3D.Bounds, depth == 0 ? -1 : 0);
                if (!((LabelTextRenderer)this).UseSolidFill && !isLastLevel && depth != 0)
                {
                    // The first separator resolves the line style and creates a Graphics from the
                    // current device context; both live on through ref.
                    if (separatorLine == null)
                    {
                        separatorLine = SolidFillColor.ResolveIndexAxisRulerLine(axis);
                        lineGraphics = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
                    }
                    position = context3D.ToDisplayX(spanEnd);
                    nextPosition = context3D.ToDisplayX(spanEnd + 1);
                    position = (position + nextPosition) / 2;
                    // The group boundary is projected to the screen at the ruler's Y, and the line
                    // runs from the previous band (or the projected point at depth 1) to the next
                    // band outward.
                    PointF screenPoint = ChartRenderer2.ProjectToScreen(position, rulerBounds.Y, z);
                    float start = depth == 1 ? screenPoint.Y : screenPoint.Y - offset;
                    float end = screenPoint.Y - AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, 0, !horizontal, depth + 1);
                    ChartDrawingHelpers.DrawClippedLine(lineGraphics, screenPoint.X, start, screenPoint.X, end, separatorLine);
                }
            }
            else
            {
                int depth = levelCount - levelIndex - 1;
                RectangleF labelBounds = MeasureText(y, position, z, text, alignX, alignY, depth == 0 ? -1 : 1);
                float offset = AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, 0, !horizontal, depth);
                labelBounds = new RectangleF(labelBounds.X + offset, labelBounds.Y, labelBounds.Width, labelBounds.Height);
                DrawLabel(labelBounds, text, context3D.Bounds, depth == 0 ? -1 : 1);
                if (!((LabelTextRenderer)this).UseSolidFill && !isLastLevel && depth != 0)
                {
                    if (separatorLine == null)
                    {
                        separatorLine = SolidFillColor.ResolveIndexAxisRulerLine(axis);
                        lineGraphics = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
                    }
                    position = context3D.ToDisplayX(spanEnd);
                    nextPosition = context3D.ToDisplayX(spanEnd + 1);
                    position = (position + nextPosition) / 2;
                    // Horizontal plots swap the projected coordinates and draw the separator along
                    // x.
                    PointF screenPoint = ChartRenderer2.ProjectToScreen(rulerBounds.Y, position, z);
                    float start = depth == 1 ? screenPoint.X : screenPoint.X + offset;
                    nextPosition = screenPoint.X + AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, 0, !horizontal, depth + 1);
                    ChartDrawingHelpers.DrawClippedLine(lineGraphics, start, screenPoint.Y, nextPosition, screenPoint.Y, separatorLine);
                }
            }
            index = spanEnd + 1;
        }
    }

    /// <summary>
    /// Paints 3D labels: category labels in Multiple mode, with multi-level stacking when
    /// available, or series names per depth point in Single mode.
    /// </summary>
    public override void PaintLabels(float scale)
    {
        // The base label painting runs first.
        base.PaintLabels(scale);
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        int stepCount = context3D.Steps.Count;
        List<int> levels = new List<int>();
        StringCollection categories = null;
        if (mode == SelectionMode2.Multiple)
        {
            bool multiLevel = false;
            // Multi-level layout needs both axis.MultiLevel and a non-date scale.
            if (axis.MultiLevel && !context3D.Scale.UseDateValues)
                multiLevel = ChartHelpers.TryGetMultiLevelCategories(axis, stepCount, series, levels, out categories);
            float x, y, z, alignX, alignY;
            GetMetrics(out x, out y, out z, out alignX, out alignY);
            string format = string.Empty;
            IFormatProvider provider = null;
            // Date detection runs unconditionally here; the result is applied only when the scale
            // uses date values.
            bool useDateFormat = TryDetectDateFormat(ref format, ref provider);
            if (multiLevel)
            {
                float top, left, width;
                Graphics lineGraphics = null;
                Line separatorLine = null;
                // horizontal is true only for a non-null, non-vertical plot area.
                bool horizontal = plotArea != null && plotArea.Vertical == false;
                Chart3DRenderer.ComputeAxisBounds(context3D, plotArea, axis, ((LabelTextRenderer)this).FontScale, out float position, out left, out width, out top, out float extent);
                // Only X and Y of this rectangle are read afterwards, as the ruler's screen
                // anchor.
                RectangleF rulerBounds = new RectangleF(left, top, width, top);
                // lineGraphics is still null, so ComputeLevelOffsets creates and disposes its own
                // Graphics; alignY and alignX serve as the vertical and horizontal alignment.
                Tuple<float, float>[] levelOffsets = ComputeLevelOffsets(lineGraphics, categories, stepCount, levels, alignY, alignX);
                DrawLevelLabels3D(categories, levels, 0, 0, stepCount - 1, ref separatorLine, ref lineGraphics, scale, horizontal, y, z, alignX, alignY, rulerBounds, levelOffsets);
                // A closing line from the ruler out to the full stack extent is drawn unless pick
                // colours are being rendered.
                if (!((LabelTextRenderer)this).UseSolidFill)
                {
                    if (separatorLine == null)
                    {
                        separatorLine = SolidFillColor.ResolveIndexAxisRulerLine(axis);
                        lineGraphics = Graphics.FromHdc(NativeOpenGl.GetCurrentDC());
                    }
                    if (horizontal)
                    {
                        PointF screenPoint = ChartRenderer2.ProjectToScreen(rulerBounds.Y, rulerBounds.X, z);
                        float start = screenPoint.X;
                        float end = start + AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, 0, !horizontal, levels.Count);
                        ChartDrawingHelpers.DrawClippedLine(lineGraphics, start, screenPoint.Y, end, screenPoint.Y, separatorLine);
                    }
                    else
                    {
                        PointF screenPoint = ChartRenderer2.ProjectToScreen(rulerBounds.X, rulerBounds.Y, z);
                        float start = screenPoint.Y;
                        float end = start - AxisLayoutHelper.ComputeStackOffset(axis.Location, levelOffsets, 0, !horizontal, levels.Count);
                        ChartDrawingHelpers.DrawClippedLine(lineGraphics, screenPoint.X, start, screenPoint.X, end, separatorLine);
                    }
                }
                // Disposes the Graphics that the first separator or the closing line created.
                if (lineGraphics != null)
                    lineGraphics.Dispose();
            }
            else
            {

                // Single-level categories: one label per step at the fixed y and z from
                // GetMetrics.
                for (int index = 0, count = context3D.Steps.Count; index < count; index++)
                {
                    double step = context3D.Steps[index];
                    x = context3D.ToDisplayX(step);
                    string text;
                    if (context3D.Scale.UseDateValues)
                    {
                        if (useDateFormat)
                            text = DateTime.FromOADate(step).ToString(format, provider);
                        else
                            text = step < 0 ? string.Empty : ChartHelpers.GetCategoryLabel(axis, step, null, -1);
                    }
                    else
                        text = ChartHelpers.GetCategoryLabel(axis, step, series, -1);
                    // Pick colour per step index, as in the multi-level path.
                    if (((LabelTextRenderer)this).UseSolidFill)
                    {
                        ((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(plotArea, axis, 216172782113783808, index);
                    }
                    if (plotArea.Vertical)
                    {
                        RectangleF labelBounds = MeasureText(x, y, z, text, alignX, alignY, -1);
                        DrawLabel(labelBounds, text, context3D.Bounds, -1);
                    }
                    else
                    {
                        RectangleF labelBounds = MeasureText(y, x, z, text, alignX, alignY, -1);
                        DrawLabel(labelBounds, text, context3D.Bounds, -1);
                    }
                }

            }
        }
        else if (mode == SelectionMode2.Single)
        {
            // Single mode: one series name per depth point at the fixed x and y from GetMetrics.
            float x, y, z, alignX, alignY;
            GetMetrics(out x, out y, out z, out alignX, out alignY);
            for (int index = 0, count = context3D.Points.Count; index < count; index++)
            {
                double point = context3D.Points[index];
                z = context3D.ToDisplayY(point);
                int seriesIndex = (int)point;
                string name = 0 <= seriesIndex && seriesIndex < plotArea.Series.Count ? ChartHelpers.GetSeriesNameForAxis(axis, (YSeries)plotArea.Series[seriesIndex]) : "";
                // Series-name labels request pick colours with a different constant than category
                // labels.
                if (((LabelTextRenderer)this).UseSolidFill)
                {
                    ((LabelTextRenderer)this).SolidFillColor = ((LabelTextRenderer)this).Renderer3D.GetAxisLabelPickColor(plotArea, axis, 360287970189639680, index);
                }
                if (plotArea.Vertical)
                {
                    RectangleF labelBounds = MeasureText(x, y, z, name, alignX, alignY, -1);
                    DrawLabel(labelBounds, name, context3D.Bounds, -1);
                }
                else
                {
                    RectangleF labelBounds = MeasureText(y, x, z, name, alignX, alignY, -1);
                    DrawLabel(labelBounds, name, context3D.Bounds, -1);
                }
            }
        }
    }

    /// <summary>
    /// Chooses which end (0 or 1) of the x and y ranges the axis sits at, the outward direction on
    /// each axis, and a wall-width offset. The choice depends on orientation, near or far location
    /// and two rotation flags.
    /// </summary>
    private void GetSideWallOffsets(bool near, out double xValue, out double yValue, out float xDirection, out float yDirection, out float xOffset, out float yOffset)
    {
        Wall sideWall = plotArea.SideWall;
        Wall bottomWall = plotArea.BottomWall;
        bool vertical = plotArea.Vertical;
        bool axisRotationValid = ChartRenderer2.IsYAxisRotationValid(plotArea);
        bool rotationValid = ChartRenderer2.IsYRotationValid(plotArea);
        // For a vertical near axis, !vertical ^ near is true, so xValue is 1 when the axis
        // rotation is valid and 0 otherwise, while yValue is 0 when rotation is valid and 1
        // otherwise.
        xValue = (!vertical ^ near) ? (axisRotationValid ? 1f : 0) : (axisRotationValid ? 0 : 1f);
        yValue = (!vertical ^ near) ? (rotationValid ? 0 : 1f) : (rotationValid ? 1f : 0);
        // Only one direction is non-zero: y for vertical plots and x for horizontal ones, -1 when
        // near and 1 when far.
        xDirection = vertical ? 0 : (near ? -1f : 1f);
        yDirection = vertical ? (near ? -1f : 1f) : 0;
        // Visible walls push the axis out by their width. For a vertical near axis with a visible
        // bottom wall of width 5, yOffset is -5 and xOffset is 0.
        xOffset = vertical ? (near ? 0 : (sideWall.Visible ? (axisRotationValid ? -1f : 1f) * sideWall.Width : 0)) : (near ? (sideWall.Visible ? -sideWall.Width : 0) : 0);
        yOffset = vertical ? (near ? (bottomWall.Visible ? -bottomWall.Width : 0) : 0) : (near ? 0 : (bottomWall.Visible ? (rotationValid ? -1f : 1f) * bottomWall.Width : 0));
    }

    /// <summary>
    /// Paints the 3D title with the same placement as MeasureTitleArea; nothing is drawn for an
    /// empty title or a mode other than Multiple or Single.
    /// </summary>
    public override void PaintRotatedTitle(float scale)
    {
        base.PaintRotatedTitle(scale);
        IndexAxis axis = base.UseSolidFill as IndexAxis;
        bool rotationValid = ChartRenderer2.IsYRotationValid(plotArea);
        bool facing = ChartRenderer2.IsYPlotAreaFacing(plotArea);
        bool near = axis.Location == AxisLocation.Near;
        if (mode == SelectionMode2.Multiple)
        {
            double wallValue, depthValue;
            float direction, wallOffset, depthOffset;
            AxisLayoutHelper.GetIndexWallLayout(plotArea, context3D, axis, out wallValue, out direction, out wallOffset, out depthValue, out depthOffset);
            // Same precedence rule as in MeasureTitleArea: == is evaluated before ^.
            float align = plotArea.Vertical ? (direction < 0 ? 0 : 1) : (!(direction < 0) ^ facing == rotationValid ? 1 : 0);
            float x = context3D.ToDisplayX(0.5, false);
            float y = context3D.ToPixels(wallValue, false) + wallOffset + ((LabelTextRenderer)this).FontScale * direction * (axis.RulerOffset + axis.TitleOffset);
            float z = context3D.ToDisplayY(depthValue, false) + depthOffset;
            string title = axis.Title;
            // An empty title returns before anything is measured or drawn.
            if (string.IsNullOrEmpty(title))
                return;
            if (plotArea.Vertical)
            {
                RectangleF titleBounds = MeasureTextIfHandle(x, y, z, title, 0.5f, align);
                DrawTitleText(titleBounds, title, context3D.Bounds);
            }
            else
            {
                RectangleF titleBounds = MeasureTextIfHandle(y, x, z, title, align, 0.5f);
                DrawTitleText(titleBounds, title, context3D.Bounds);
            }
        }
        else if (mode == SelectionMode2.Single)
        {
            double xValue, yValue;
            float xDirection, yDirection, xOffset, yOffset;
            // Single mode offsets the title from the side wall along both axes with TitleOffset in
            // place of LabelOffset.
            GetSideWallOffsets(near, out xValue, out yValue, out xDirection, out yDirection, out xOffset, out yOffset);
            float align = near ? 0 : 1;
            float x = context3D.ToDisplayX(xValue, false) + xOffset + ((LabelTextRenderer)this).FontScale * xDirection * (axis.RulerOffset + axis.TitleOffset);
            float y = context3D.ToPixels(yValue, false) + yOffset + ((LabelTextRenderer)this).FontScale * yDirection * (axis.RulerOffset + axis.TitleOffset);
            float z = context3D.ToDisplayY(0.5, false);
            string title = axis.Title;
            if (string.IsNullOrEmpty(title))
                return;
            if (plotArea.Vertical)
            {
                RectangleF titleBounds = MeasureTextIfHandle(x, y, z, title, 0.5f, align);
                DrawTitleText(titleBounds, title, context3D.Bounds);
            }
            else
            {
                RectangleF titleBounds = MeasureTextIfHandle(y, x, z, title, align, 0.5f);
                DrawTitleText(titleBounds, title, context3D.Bounds);
            }
        }
    }

    #endregion
}
