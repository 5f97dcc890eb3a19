/*
 * Chooses the line, fill, font, marker and bevel used to draw each part of a chart. It uses the
 * value set on the chart model when there is one, and otherwise a default from the static theme at
 * the end of the class. Most series lookups go in three steps: the per-point list entry at
 * pointIndex when that index lies inside the list, then the series-wide property, then a default
 * that is often taken from a palette array by index modulo its length. Most line and fill results
 * are then passed, with the dimmed flag, to ChartDrawingHelpers.ToGrayscaleLine or
 * ToGrayscaleFill. Fonts, markers, bevels and the plain Get methods return their value as found.
 * The Dim and Apply methods near the end build new dimmed copies of solid and gradient fills and
 * of solid lines.
 */
using System;
using System.Drawing;
using FarPoint.Win.Chart;

/// <summary>
/// Holds no chart data of its own: the only instance state is the dimmed flag, and every default it
/// hands out is a static object shared by all instances. So a fallback marker, bevel or font is the
/// very same object on every call that reaches it.
/// </summary>
internal class ChartStyleResolver
{
    /// <summary>
    /// Starts false. It is the second argument to every ChartDrawingHelpers.ToGrayscaleLine and
    /// ToGrayscaleFill call below, so it affects lines and fills but never fonts, markers, bevels
    /// or detachments.
    /// </summary>
    private bool dimmed;

    /// <summary>
    /// A plain read and write with no notification, so a new value only affects results asked for
    /// after it is set; lines and fills already resolved by a caller keep what they got.
    /// </summary>
    internal bool Dimmed
    {
        get
        {
            return dimmed;
        }
        set
        {
            dimmed = value;
        }
    }

    /// <summary>
    /// The chart background is the model's own Fill when set, else the shared solid white fill.
    /// Either way it goes through the grayscale helper with the current dimmed flag.
    /// </summary>
    public Fill ResolveChartFill(ChartModel model)
    {
        Fill fill = model.Fill;
        if (fill == null)
        {
            fill = WhiteFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Returns the series LabelTextFont, or the shared Arial 9 label font when that is null.
    /// seriesIndex and pointIndex are not read, so every point of a series gets the same font.
    /// Callers must not dispose the result, because the default is a static instance used by every
    /// resolver.
    /// </summary>
    public Font ResolveSeriesLabelFont(Series series, int seriesIndex, int pointIndex)
    {
        Font font = series.LabelTextFont;
        if (font == null)
        {
            font = LabelFont;
        }
        return font;
    }

    /// <summary>
    /// A LabelTextFill set on the series wins even when highlighted is true; the highlight only
    /// chooses among defaults. Without a series fill, the order is: highlighted gives the red
    /// highlight fill, treemap and sunburst series get white, and every other series gets black
    /// text. For example, an unhighlighted sunburst with no LabelTextFill gets the white fill.
    /// </summary>
    public Fill ResolveSeriesLabelTextFill(Series series, int seriesIndex, int pointIndex, bool highlighted)
    {
        Fill fill = series.LabelTextFill;
        if (fill == null)
        {
            // The highlight test comes before the series-type test, so a highlighted treemap label
            // gets the red fill, not white.
            if (highlighted)
            {
                fill = HighlightTextFill;
            }
            else if (series is TreemapSeries || series is SunburstSeries)
            {
                fill = WhiteFill;
            }
            else
            {
                fill = TextFill;
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// A label border defaults to the shared NoLine, so labels have no outline unless the series
    /// sets LabelBorder. Both index arguments are ignored.
    /// </summary>
    public Line ResolveSeriesLabelBorder(Series series, int seriesIndex, int pointIndex)
    {
        Line line = series.LabelBorder;
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// A label background defaults to the shared NoFill, so labels are drawn without a box unless
    /// the series sets LabelFill.
    /// </summary>
    public Fill ResolveSeriesLabelFill(Series series, int seriesIndex, int pointIndex)
    {
        Fill fill = series.LabelFill;
        if (fill == null)
        {
            fill = EmptyFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Bar outline chain: the BarBorders entry at pointIndex, then the series-wide BarBorder, then
    /// no line. For example, with BarBorders holding three entries, pointIndex 5 is outside the
    /// list and falls to BarBorder. A null entry inside the list falls through the same way.
    /// </summary>
    public Line ResolveBarBorder(BarSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        // The range test keeps pointIndex -1, which stands for a series-level request, and indexes
        // past the end of the list from reading BarBorders; both go on to the series-wide border.
        if (0 <= pointIndex && pointIndex < series.BarBorders.Count)
        {
            line = series.BarBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.BarBorder;
        }
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Follows the same lookup order as ResolveBarBorder: per-point entry, then BarBorder, then the
    /// shared empty line. It gives the same result for the same arguments.
    /// </summary>
    public Line ResolveBarBorderFallback(BarSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.BarBorders.Count)
        {
            line = series.BarBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.BarBorder;
        }
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// A box-whisker border is the series Border, or else an entry of the darker line-colour set at
    /// width 0.75 chosen by seriesIndex modulo six. pointIndex has no effect on the result, so all
    /// boxes of one series share a border. For example, seriesIndex 7 gives 7 % 6 = 1, the second
    /// line colour. seriesIndex must not be negative, since a negative remainder would index
    /// outside the array.
    /// </summary>
    public Line ResolveBoxWhiskerBorder(BoxWhiskerSeries series, int seriesIndex, int pointIndex)
    {
        pointIndex = seriesIndex;
        Line line = series.Border;
        if (line == null)
        {
            line = LineColorLines[seriesIndex % SeriesFills.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// The series Fill is used if set. Otherwise GetDefaultSeriesFill is called with pointIndex
    /// equal to seriesIndex, so the default is palette entry seriesIndex % 6. For example,
    /// seriesIndex 2 gives the third palette fill for every box of that series.
    /// </summary>
    public Fill ResolveBoxWhiskerFill(BoxWhiskerSeries series, int seriesIndex, int pointIndex)
    {
        pointIndex = seriesIndex;
        Fill fill = series.Fill;
        if (fill == null)
        {
            fill = GetDefaultSeriesFill(series, seriesIndex, pointIndex);
        }
        if (fill == null)
        {
            fill = SeriesFills[seriesIndex % SeriesFills.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Bar fill chain: the BarFills entry at pointIndex, then BarFill, then a palette fill.
    /// useSeriesIndex forces the palette choice to follow seriesIndex. Without it, VaryColors lets
    /// each bar take its own colour.
    /// </summary>
    public Fill ResolveBarFill(BarSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.BarFills.Count)
        {
            fill = series.BarFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.BarFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                // Forced series colouring, e.g. seriesIndex 3 gives 3 % 6 = 3, the fourth fill for
                // every bar of the series whatever VaryColors says.
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                // With VaryColors on and a real point index, colours cycle per bar: pointIndex 8
                // gives 8 % 6 = 2, the third palette fill. pointIndex -1, or VaryColors off, falls
                // back to seriesIndex.
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Uses the per-point entry, then BarFill. When neither is set, the result is the first palette
    /// fill no matter which indexes were passed in.
    /// </summary>
    public Fill ResolveBarFillOrDefault(BarSeries series, int seriesIndex, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.BarFills.Count)
        {
            fill = series.BarFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.BarFill;
        }
        // Both indexes are zeroed after the configured lookups and before the default, so
        // GetDefaultSeriesFill sees pointIndex 0 and returns SeriesFills[0 % 6].
        pointIndex = seriesIndex = 0;
        if (fill == null)
        {
            fill = GetDefaultSeriesFill(series, seriesIndex, pointIndex);
        }
        if (fill == null)
        {
            return ResolveBarFill(series, seriesIndex, pointIndex, true);
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Waterfall fills go from the per-point Fills entry, to the series Fill, to a fill chosen by
    /// the sign of trend. A positive trend gives IncreaseFill, a negative one DecreaseFill and zero
    /// TotalFill; each falls back to its own built-in solid colour. For example, trend -4 on a
    /// series with no DecreaseFill gets the orange default.
    /// </summary>
    public Fill ResolveWaterfallFill(WaterfallSeries series, int trend, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.Fills.Count)
        {
            fill = series.Fills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.Fill;
        }
        // Only the sign of trend matters here: 12 and 1 both select the increase branch.
        if (fill == null)
        {
            if (trend > 0)
            {
                fill = (series.IncreaseFill != null) ? series.IncreaseFill : IncreaseDefaultFill;
            }
            else if (trend < 0)
            {
                fill = (series.DecreaseFill != null) ? series.DecreaseFill : DecreaseDefaultFill;
            }
            else
            {
                fill = (series.TotalFill != null) ? series.TotalFill : TotalDefaultFill;
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// trend is not read, so rising, falling and total bars share one border chain: per-point
    /// Borders entry, series Border, then a default. The default is a fresh NoLine when
    /// noDefaultBorder is true, and the shared gray line otherwise.
    /// </summary>
    public Line ResolveWaterfallBorder(WaterfallSeries series, int trend, int pointIndex, bool noDefaultBorder = false)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.Borders.Count)
        {
            line = series.Borders[pointIndex];
        }
        if (line == null)
        {
            line = series.Border;
        }
        // noDefaultBorder only matters when nothing was configured. A border set on the series or
        // point is kept even when the caller asks for no default.
        if (line == null)
        {
            if (noDefaultBorder && line == null)
            {
                line = new NoLine();
            }
        }
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Like ResolveWaterfallBorder, but before any default it tries the series border that matches
    /// the sign of trend. For example, trend 0 with no Border set reads TotalBorder. If that is
    /// null as well, noDefaultBorder chooses between a new NoLine and the gray line.
    /// </summary>
    public Line ResolveWaterfallBorderByTrend(WaterfallSeries series, int trend, int pointIndex, bool noDefaultBorder = false)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.Borders.Count)
        {
            line = series.Borders[pointIndex];
        }
        if (line == null)
        {
            line = series.Border;
        }
        // The trend-specific borders come after the general Border, so setting series.Border
        // overrides IncreaseBorder, DecreaseBorder and TotalBorder for every bar.
        if (line == null)
        {
            if (trend > 0)
            {
                line = series.IncreaseBorder;
            }
            else if (trend < 0)
            {
                line = series.DecreaseBorder;
            }
            else
            {
                line = series.TotalBorder;
            }
        }
        if (line == null)
        {
            if (noDefaultBorder && line == null)
            {
                line = new NoLine();
            }
        }
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// The bottom bevel comes from the per-point list, then the series BottomBevel, then the shared
    /// NoBevel. Bevels skip the grayscale step, so dimming does not change them.
    /// </summary>
    public Bevel ResolveBarBottomBevel(BarSeries series, int seriesIndex, int pointIndex)
    {
        Bevel bevel = null;
        if (0 <= pointIndex && pointIndex < series.BottomBevels.Count)
        {
            bevel = series.BottomBevels[pointIndex];
        }
        if (bevel == null)
        {
            bevel = series.BottomBevel;
        }
        if (bevel == null)
        {
            bevel = EmptyBevel;
        }
        return bevel;
    }

    /// <summary>
    /// The top-face counterpart of ResolveBarBottomBevel with the same order. Its default is the
    /// same shared NoBevel instance.
    /// </summary>
    public Bevel ResolveBarTopBevel(BarSeries series, int seriesIndex, int pointIndex)
    {
        Bevel bevel = null;
        if (0 <= pointIndex && pointIndex < series.TopBevels.Count)
        {
            bevel = series.TopBevels[pointIndex];
        }
        if (bevel == null)
        {
            bevel = series.TopBevel;
        }
        if (bevel == null)
        {
            bevel = EmptyBevel;
        }
        return bevel;
    }

    /// <summary>
    /// Point outlines fall back to the thin 0.75-width palette lines. The index choice works as in
    /// ResolveBarFill: useSeriesIndex or VaryColors decides whether the colour follows the series
    /// or the point.
    /// </summary>
    public Line ResolvePointBorder(PointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PointBorders.Count)
        {
            line = series.PointBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PointBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
            }
            else
            {
                // For example, VaryColors on with pointIndex 13 gives 13 % 6 = 1, the second thin
                // line. With VaryColors off, seriesIndex picks the line instead.
                line = ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Point interiors fall back to the six solid palette fills. With matching indexes they line up
    /// with the border colours from ResolvePointBorder, because both arrays are built from the same
    /// palette order.
    /// </summary>
    public Fill ResolvePointFill(PointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PointFills.Count)
        {
            fill = series.PointFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PointFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Markers cycle through nine shapes while fills and lines cycle through six, so the marker and
    /// colour pairs only repeat every 18 series. For example, seriesIndex 10 gets marker 10 % 9 = 1
    /// (square) and fill 10 % 6 = 4. The result skips the grayscale step.
    /// </summary>
    public Marker ResolvePointMarker(PointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Marker marker = null;
        if (0 <= pointIndex && pointIndex < series.PointMarkers.Count)
        {
            marker = series.PointMarkers[pointIndex];
        }
        if (marker == null)
        {
            marker = series.PointMarker;
        }
        if (marker == null)
        {
            if (useSeriesIndex)
            {
                marker = SeriesMarkers[seriesIndex % SeriesMarkers.Length];
            }
            else
            {
                marker = SeriesMarkers[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesMarkers.Length];
            }
        }
        return marker;
    }

    /// <summary>
    /// Drop lines are the series DropLinesLine, or else the shared black line, and take no index
    /// because they are not set per point.
    /// </summary>
    public Line ResolvePointDropLine(PointSeries series)
    {
        Line line = series.DropLinesLine;
        if (line == null)
        {
            line = BlackLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// The default error-bar line is built new on each call: a dark gray 0.75-width solid line with
    /// round caps and joins, no arrows, and arrow sizes of 4. Each caller therefore gets its own
    /// instance.
    /// </summary>
    public Line ResolveErrorBarBorder(ErrorBars errorBars)
    {
        Line line = errorBars.Border;
        if (line == null)
        {
            line = new EnhancedSolidLine(Color.FromArgb(255, 89, 89, 89), 0.75F, CompoundType.Simple, DashType.Solid, CapType.Round, JoinType.Round, ArrowType.NoArrow, ArrowType.NoArrow, 4, 4);
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Shortcut to ResolveLineBorderWithFallback with useSeriesIndex false, so VaryColors can vary
    /// the default colour per point. Whether the series border was used is thrown away.
    /// </summary>
    public Line ResolveLineBorderDefault(LineSeries series, int seriesIndex, int pointIndex, bool hideLine)
    {
        bool usedSeriesBorder = false;
        bool useSeriesIndex = false;
        return ResolveLineBorderWithFallback(series, seriesIndex, pointIndex, hideLine, useSeriesIndex, out usedSeriesBorder);
    }

    /// <summary>
    /// Here the LineBorders list is read at seriesIndex, not at the point index: pointIndex is
    /// overwritten first. For example, seriesIndex 2 with three list entries reads LineBorders[2].
    /// The default is the thick 2.25-width palette line for that series.
    /// </summary>
    public Line ResolveLineBorder(LineSeries series, int seriesIndex, int pointIndex)
    {
        pointIndex = seriesIndex;
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.LineBorders.Count)
        {
            line = series.LineBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.LineBorder;
        }
        if (line == null)
        {
            line = ThickSeriesLines[seriesIndex % ThickSeriesLines.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// For a HistogramLine the LineBorders entry is looked up by seriesIndex, and ResolveLineBorder
    /// fills in when that entry is empty. Other line series use the per-point entry. Then come
    /// LineBorder and, finally, a thick palette line, or no line when hideLine is set.
    /// </summary>
    public Line ResolveLineBorderWithFallback(LineSeries series, int seriesIndex, int pointIndex, bool hideLine, bool useSeriesIndex, out bool usedSeriesBorder)
    {
        usedSeriesBorder = false;
        Line line = null;
        // Histogram lines are tested first because they index their border list by series. Every
        // other LineSeries indexes it by point.
        if (series is HistogramLine)
        {
            if (seriesIndex >= 0 && seriesIndex < series.LineBorders.Count)
            {
                line = series.LineBorders[seriesIndex];
            }
            if (line == null)
            {
                line = ResolveLineBorder(series, seriesIndex, pointIndex);
            }
        }
        else
        {
            if (0 <= pointIndex && pointIndex < series.LineBorders.Count)
            {
                line = series.LineBorders[pointIndex];
            }
        }
        if (line == null)
        {
            line = series.LineBorder;
            // usedSeriesBorder becomes true as soon as the per-point lookup finds nothing, even
            // when LineBorder is itself null and a palette line is what gets returned.
            usedSeriesBorder = true;
        }
        // hideLine only replaces the palette default with the shared empty line. A border
        // configured on the point or series is still drawn.
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = hideLine ? EmptyLine : ThickSeriesLines[seriesIndex % ThickSeriesLines.Length];
            }
            else
            {
                line = hideLine ? EmptyLine : ThickSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThickSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Fill under or inside a line series: the LineFills entry at pointIndex, then LineFill, then a
    /// solid palette fill chosen by useSeriesIndex and VaryColors as in ResolveBarFill.
    /// </summary>
    public Fill ResolveLineFill(LineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.LineFills.Count)
        {
            fill = series.LineFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.LineFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Outlines of a line series' point markers fall back to the thin palette lines. This is
    /// separate from the connecting line, which uses the thick set.
    /// </summary>
    public Line ResolveLinePointBorder(LineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PointBorders.Count)
        {
            line = series.PointBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PointBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
            }
            else
            {
                line = ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Marker interior for a line series. With VaryColors off, seriesIndex 5 gets the sixth palette
    /// fill for every point.
    /// </summary>
    public Fill ResolveLinePointFill(LineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PointFills.Count)
        {
            fill = series.PointFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PointFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// When the point and series markers are unset, hideMarker gives the shared NoMarker instead of
    /// a palette shape. A marker configured on the point or series is kept even when hideMarker is
    /// true.
    /// </summary>
    public Marker ResolveLinePointMarker(LineSeries series, int seriesIndex, int pointIndex, bool hideMarker, bool useSeriesIndex)
    {
        Marker marker = null;
        if (0 <= pointIndex && pointIndex < series.PointMarkers.Count)
        {
            marker = series.PointMarkers[pointIndex];
        }
        if (marker == null)
        {
            marker = series.PointMarker;
        }
        if (marker == null)
        {
            if (useSeriesIndex)
            {
                marker = hideMarker ? EmptyMarker : SeriesMarkers[seriesIndex % SeriesMarkers.Length];
            }
            else
            {
                marker = hideMarker ? EmptyMarker : SeriesMarkers[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesMarkers.Length];
            }
        }
        return marker;
    }

    /// <summary>
    /// The line-series drop line defaults to the shared black line, as for point and area series.
    /// </summary>
    public Line ResolveLineDropLine(LineSeries series)
    {
        Line line = series.DropLinesLine;
        if (line == null)
        {
            line = BlackLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Area outlines default to no line, so an area is drawn as a plain filled shape unless a
    /// border is set.
    /// </summary>
    public Line ResolveAreaBorder(AreaSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.AreaBorders.Count)
        {
            line = series.AreaBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.AreaBorder;
        }
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// The default area fill ignores VaryColors and the point index: seriesIndex alone picks it.
    /// For example, seriesIndex 7 gives 7 % 6 = 1, the second fill, for the whole area. pointIndex
    /// only selects an AreaFills entry.
    /// </summary>
    public Fill ResolveAreaFill(AreaSeries series, int seriesIndex, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.AreaFills.Count)
        {
            fill = series.AreaFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.AreaFill;
        }
        if (fill == null)
        {
            fill = SeriesFills[seriesIndex % SeriesFills.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// The area-series drop line defaults to the shared black line; no per-point lookup exists for
    /// it.
    /// </summary>
    public Line ResolveAreaDropLine(AreaSeries series)
    {
        Line line = series.DropLinesLine;
        if (line == null)
        {
            line = BlackLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// The high-low-close stroke comes from the Lines entry at pointIndex, then the series Line,
    /// then the thin palette line for seriesIndex. VaryColors plays no part.
    /// </summary>
    public Line ResolveHighLowCloseLine(HighLowCloseSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.Lines.Count)
        {
            line = series.Lines[pointIndex];
        }
        if (line == null)
        {
            line = series.Line;
        }
        if (line == null)
        {
            line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Rising bars of an open-high-low-close series use UpLines, then UpLine, then the series' thin
    /// palette line.
    /// </summary>
    public Line ResolveOpenHighLowCloseUpLine(OpenHighLowCloseSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.UpLines.Count)
        {
            line = series.UpLines[pointIndex];
        }
        if (line == null)
        {
            line = series.UpLine;
        }
        if (line == null)
        {
            line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Falling bars mirror the rising chain with DownLines and DownLine. With nothing configured
    /// they get the same thin palette line as rising bars, so only a configured value tells them
    /// apart.
    /// </summary>
    public Line ResolveOpenHighLowCloseDownLine(OpenHighLowCloseSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.DownLines.Count)
        {
            line = series.DownLines[pointIndex];
        }
        if (line == null)
        {
            line = series.DownLine;
        }
        if (line == null)
        {
            line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// The rising-candle outline uses UpBorders, then UpBorder, then the thin palette line for
    /// seriesIndex.
    /// </summary>
    public Line ResolveCandlestickUpBorder(CandlestickSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.UpBorders.Count)
        {
            line = series.UpBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.UpBorder;
        }
        if (line == null)
        {
            line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Rising candles default to a white body, so, unset, they appear hollow against the falling
    /// ones.
    /// </summary>
    public Fill ResolveCandlestickUpFill(CandlestickSeries series, int seriesIndex, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.UpFills.Count)
        {
            fill = series.UpFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.UpFill;
        }
        if (fill == null)
        {
            fill = WhiteFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// The falling-candle outline follows the same chain as the rising one with the Down lists.
    /// Both default to the same thin line for a given series.
    /// </summary>
    public Line ResolveCandlestickDownBorder(CandlestickSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.DownBorders.Count)
        {
            line = series.DownBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.DownBorder;
        }
        if (line == null)
        {
            line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Falling candles default to the series palette fill. For example, seriesIndex 1 gives a solid
    /// body in the second palette colour, in contrast to the white rising body.
    /// </summary>
    public Fill ResolveCandlestickDownFill(CandlestickSeries series, int seriesIndex, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.DownFills.Count)
        {
            fill = series.DownFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.DownFill;
        }
        if (fill == null)
        {
            fill = SeriesFills[seriesIndex % SeriesFills.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// High-low bar outlines default to no line, like ordinary bars.
    /// </summary>
    public Line ResolveHighLowBarBorder(HighLowBarSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.BarBorders.Count)
        {
            line = series.BarBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.BarBorder;
        }
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// High-low bar fills pick their palette default the same way as ResolveBarFill, including the
    /// useSeriesIndex and VaryColors choice.
    /// </summary>
    public Fill ResolveHighLowBarFill(HighLowBarSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.BarFills.Count)
        {
            fill = series.BarFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.BarFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Per-point, then series, then the shared NoBevel for the bottom face of high-low bars. The
    /// result is not dimmed.
    /// </summary>
    public Bevel ResolveHighLowBarBottomBevel(HighLowBarSeries series, int seriesIndex, int pointIndex)
    {
        Bevel bevel = null;
        if (0 <= pointIndex && pointIndex < series.BottomBevels.Count)
        {
            bevel = series.BottomBevels[pointIndex];
        }
        if (bevel == null)
        {
            bevel = series.BottomBevel;
        }
        if (bevel == null)
        {
            bevel = EmptyBevel;
        }
        return bevel;
    }

    /// <summary>
    /// Top-face bevel for high-low bars; same order and the same shared NoBevel default.
    /// </summary>
    public Bevel ResolveHighLowBarTopBevel(HighLowBarSeries series, int seriesIndex, int pointIndex)
    {
        Bevel bevel = null;
        if (0 <= pointIndex && pointIndex < series.TopBevels.Count)
        {
            bevel = series.TopBevels[pointIndex];
        }
        if (bevel == null)
        {
            bevel = series.TopBevel;
        }
        if (bevel == null)
        {
            bevel = EmptyBevel;
        }
        return bevel;
    }

    /// <summary>
    /// High-low area outlines default to the shared empty line.
    /// </summary>
    public Line ResolveHighLowAreaBorder(HighLowAreaSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.AreaBorders.Count)
        {
            line = series.AreaBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.AreaBorder;
        }
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// High-low area fills default by seriesIndex only, as in ResolveAreaFill.
    /// </summary>
    public Fill ResolveHighLowAreaFill(HighLowAreaSeries series, int seriesIndex, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.AreaFills.Count)
        {
            fill = series.AreaFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.AreaFill;
        }
        if (fill == null)
        {
            fill = SeriesFills[seriesIndex % SeriesFills.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Black is the default drop line for high-low areas.
    /// </summary>
    public Line ResolveHighLowAreaDropLine(HighLowAreaSeries series)
    {
        Line line = series.DropLinesLine;
        if (line == null)
        {
            line = BlackLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// XY point outlines use the thin palette set. With useSeriesIndex false and VaryColors on,
    /// point 6 wraps back to the first colour, since 6 % 6 = 0.
    /// </summary>
    public Line ResolveXYPointBorder(XYPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PointBorders.Count)
        {
            line = series.PointBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PointBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
            }
            else
            {
                line = ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// XY point interiors; the default is a solid palette fill chosen as in ResolveBarFill.
    /// </summary>
    public Fill ResolveXYPointFill(XYPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PointFills.Count)
        {
            fill = series.PointFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PointFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// XY point markers cycle over the nine built-in shapes of size 7. pointIndex -1 always uses
    /// seriesIndex, even with VaryColors on.
    /// </summary>
    public Marker ResolveXYPointMarker(XYPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Marker marker = null;
        if (0 <= pointIndex && pointIndex < series.PointMarkers.Count)
        {
            marker = series.PointMarkers[pointIndex];
        }
        if (marker == null)
        {
            marker = series.PointMarker;
        }
        if (marker == null)
        {
            if (useSeriesIndex)
            {
                marker = SeriesMarkers[seriesIndex % SeriesMarkers.Length];
            }
            else
            {
                marker = SeriesMarkers[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesMarkers.Length];
            }
        }
        return marker;
    }

    /// <summary>
    /// Delegates with useSeriesIndex false. Note the argument order of the target, where the out
    /// flag comes before useSeriesIndex. The out result is discarded.
    /// </summary>
    public Line ResolveXYLineBorderDefault(XYLineSeries series, int seriesIndex, int pointIndex, bool thinLine)
    {
        bool usedSeriesBorder = false;
        return ResolveXYLineBorderWithFallback(series, seriesIndex, pointIndex, thinLine, out usedSeriesBorder, false);
    }

    /// <summary>
    /// Per-point LineBorders entry, then LineBorder, then a palette line whose width depends on
    /// thinLine: 0.75 when true, 2.25 otherwise. usedSeriesBorder becomes true as soon as the
    /// per-point lookup is empty.
    /// </summary>
    public Line ResolveXYLineBorderWithFallback(XYLineSeries series, int seriesIndex, int pointIndex, bool thinLine, out bool usedSeriesBorder, bool useSeriesIndex)
    {
        usedSeriesBorder = false;
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.LineBorders.Count)
        {
            line = series.LineBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.LineBorder;
            usedSeriesBorder = true;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = thinLine ? ThinSeriesLines[seriesIndex % ThinSeriesLines.Length] : ThickSeriesLines[seriesIndex % ThickSeriesLines.Length];
            }
            else
            {
                // The same index expression is evaluated for both widths. For example, VaryColors
                // on with pointIndex 9 gives 9 % 6 = 3, so entry 3 of whichever set thinLine
                // selects.
                line = thinLine ? ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length] : ThickSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThickSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Fill for an XY line series, with the usual per-point, series, then palette order.
    /// </summary>
    public Fill ResolveXYLineFill(XYLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.LineFills.Count)
        {
            fill = series.LineFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.LineFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Outlines of XY line point markers always default to the thin set, whatever width the line
    /// itself uses.
    /// </summary>
    public Line ResolveXYLinePointBorder(XYLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PointBorders.Count)
        {
            line = series.PointBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PointBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
            }
            else
            {
                line = ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// XY line marker interiors. Unset, they share their palette colour with the line default for
    /// the same index.
    /// </summary>
    public Fill ResolveXYLinePointFill(XYLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PointFills.Count)
        {
            fill = series.PointFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PointFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Builds a new circle marker on every call, with the size from
    /// ChartHelpers.GetFallbackMarkerSize. The series and both indexes are not read, so every
    /// box-whisker point gets the same kind of marker.
    /// </summary>
    public Marker CreateBoxWhiskerMarker(BoxWhiskerSeries series, int seriesIndex, int pointIndex)
    {
        Marker marker = null;
        marker = new BuiltinMarker(MarkerShape.Circle, ChartHelpers.GetFallbackMarkerSize());
        return marker;
    }

    /// <summary>
    /// XY line point markers: per-point entry, PointMarker, then one of the nine shared shapes. The
    /// shape is returned as the shared instance, without dimming.
    /// </summary>
    public Marker ResolveXYLinePointMarker(XYLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Marker marker = null;
        if (0 <= pointIndex && pointIndex < series.PointMarkers.Count)
        {
            marker = series.PointMarkers[pointIndex];
        }
        if (marker == null)
        {
            marker = series.PointMarker;
        }
        if (marker == null)
        {
            if (useSeriesIndex)
            {
                marker = SeriesMarkers[seriesIndex % SeriesMarkers.Length];
            }
            else
            {
                marker = SeriesMarkers[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesMarkers.Length];
            }
        }
        return marker;
    }

    /// <summary>
    /// Bubbles with a negative size are outlined black by default. Per-point NegativeBorders and
    /// the series NegativeBorder take precedence.
    /// </summary>
    public Line ResolveBubbleNegativeBorder(XYBubbleSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.NegativeBorders.Count)
        {
            line = series.NegativeBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.NegativeBorder;
        }
        if (line == null)
        {
            line = BlackLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Negative bubbles default to a white interior, so together with the black border they show as
    /// outlined circles.
    /// </summary>
    public Fill ResolveBubbleNegativeFill(XYBubbleSeries series, int seriesIndex, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.NegativeFills.Count)
        {
            fill = series.NegativeFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.NegativeFill;
        }
        if (fill == null)
        {
            fill = WhiteFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Positive bubbles have no outline unless one is configured.
    /// </summary>
    public Line ResolveBubblePositiveBorder(XYBubbleSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PositiveBorders.Count)
        {
            line = series.PositiveBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PositiveBorder;
        }
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Positive bubbles default to a palette fill, which, unlike the negative case, can vary per
    /// point through VaryColors.
    /// </summary>
    public Fill ResolveBubblePositiveFill(XYBubbleSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PositiveFills.Count)
        {
            fill = series.PositiveFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PositiveFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Point outlines for three-dimensional XYZ point series; the chain is the same as for XY
    /// points.
    /// </summary>
    public Line ResolveXYZPointBorder(XYZPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PointBorders.Count)
        {
            line = series.PointBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PointBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
            }
            else
            {
                line = ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// XYZ point interiors, with a solid palette fill by default.
    /// </summary>
    public Fill ResolveXYZPointFill(XYZPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PointFills.Count)
        {
            fill = series.PointFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PointFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// XYZ point markers from the nine-shape set.
    /// </summary>
    public Marker ResolveXYZPointMarker(XYZPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Marker marker = null;
        if (0 <= pointIndex && pointIndex < series.PointMarkers.Count)
        {
            marker = series.PointMarkers[pointIndex];
        }
        if (marker == null)
        {
            marker = series.PointMarker;
        }
        if (marker == null)
        {
            if (useSeriesIndex)
            {
                marker = SeriesMarkers[seriesIndex % SeriesMarkers.Length];
            }
            else
            {
                marker = SeriesMarkers[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesMarkers.Length];
            }
        }
        return marker;
    }

    /// <summary>
    /// XYZ line strokes default to the thick 2.25 set, as there is no thin option here.
    /// </summary>
    public Line ResolveXYZLineBorder(XYZLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.LineBorders.Count)
        {
            line = series.LineBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.LineBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThickSeriesLines[seriesIndex % ThickSeriesLines.Length];
            }
            else
            {
                line = ThickSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThickSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Marker outlines on XYZ lines default to the thin set.
    /// </summary>
    public Line ResolveXYZLinePointBorder(XYZLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PointBorders.Count)
        {
            line = series.PointBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PointBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
            }
            else
            {
                line = ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Marker interiors on XYZ lines.
    /// </summary>
    public Fill ResolveXYZLinePointFill(XYZLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PointFills.Count)
        {
            fill = series.PointFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PointFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Marker shapes on XYZ lines; the same cycle of nine as the other marker resolvers.
    /// </summary>
    public Marker ResolveXYZLinePointMarker(XYZLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Marker marker = null;
        if (0 <= pointIndex && pointIndex < series.PointMarkers.Count)
        {
            marker = series.PointMarkers[pointIndex];
        }
        if (marker == null)
        {
            marker = series.PointMarker;
        }
        if (marker == null)
        {
            if (useSeriesIndex)
            {
                marker = SeriesMarkers[seriesIndex % SeriesMarkers.Length];
            }
            else
            {
                marker = SeriesMarkers[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesMarkers.Length];
            }
        }
        return marker;
    }

    /// <summary>
    /// The surface mesh line is the series SurfaceLine, else black. No point index exists, since
    /// the setting covers the whole surface.
    /// </summary>
    public Line ResolveSurfaceLine(XYZSurfaceSeries series, int seriesIndex)
    {
        Line line = series.SurfaceLine;
        if (line == null)
        {
            line = BlackLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// The surface fill defaults to the palette entry for seriesIndex, e.g. 4 gives the fifth fill.
    /// </summary>
    public Fill ResolveSurfaceFill(XYZSurfaceSeries series, int seriesIndex)
    {
        Fill fill = series.SurfaceFill;
        if (fill == null)
        {
            fill = SeriesFills[seriesIndex % SeriesFills.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Pie slice outlines default to the shared empty line.
    /// </summary>
    public Line ResolvePieBorder(PieSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PieBorders.Count)
        {
            line = series.PieBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PieBorder;
        }
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Returns only the Borders entry at pointIndex, with no series or theme fallback and no
    /// dimming. It can therefore return null, and callers must supply their own default.
    /// </summary>
    public Line GetSunburstBorder(SunburstSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.Borders.Count)
        {
            line = series.Borders[pointIndex];
        }
        return line;
    }

    /// <summary>
    /// Like GetSunburstBorder: the raw per-point treemap border, or null when the index is out of
    /// range or the entry is unset.
    /// </summary>
    public Line GetTreemapBorder(TreemapSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.Borders.Count)
        {
            line = series.Borders[pointIndex];
        }
        return line;
    }

    /// <summary>
    /// Builds a new solid line from ChartDrawingHelpers.DefaultFillColor and DefaultLineWidth on
    /// every call, undimmed.
    /// </summary>
    public Line CreateDefaultSolidLine()
    {
        return new SolidLine(ChartDrawingHelpers.DefaultFillColor, ChartDrawingHelpers.DefaultLineWidth);
    }

    /// <summary>
    /// Builds a new solid line in ChartDrawingHelpers.BackgroundColor at HairlineWidth on every
    /// call, also undimmed.
    /// </summary>
    public Line CreateSecondarySolidLine()
    {
        return new SolidLine(ChartDrawingHelpers.BackgroundColor, ChartDrawingHelpers.HairlineWidth);
    }

    /// <summary>
    /// Palette fill by point when pointIndex is not -1, else by series. Unlike the resolvers, it
    /// ignores VaryColors and never reads the series. For example, pointIndex 7 gives 7 % 6 = 1.
    /// The result is returned without the grayscale step.
    /// </summary>
    public Fill GetDefaultSeriesFill(Series series, int seriesIndex, int pointIndex)
    {
        return SeriesFills[((pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
    }

    /// <summary>
    /// The sunburst default is the generic GetDefaultSeriesFill, so each segment with a point index
    /// gets its own palette colour.
    /// </summary>
    public Fill GetSunburstDefaultFill(SunburstSeries series, int seriesIndex, int pointIndex)
    {
        return GetDefaultSeriesFill(series, seriesIndex, pointIndex);
    }

    /// <summary>
    /// The treemap default is likewise the generic per-point palette fill.
    /// </summary>
    public Fill GetTreemapDefaultFill(TreemapSeries series, int seriesIndex, int pointIndex)
    {
        return GetDefaultSeriesFill(series, seriesIndex, pointIndex);
    }

    /// <summary>
    /// The raw per-point treemap fill, or null. It has no series-wide fallback, so callers must
    /// handle null.
    /// </summary>
    public Fill GetTreemapFill(TreemapSeries series, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.Fills.Count)
        {
            fill = series.Fills[pointIndex];
        }
        return fill;
    }

    /// <summary>
    /// Pie slices use PieFills, then PieFill, then a palette fill that only varies per slice when
    /// VaryColors is on. With VaryColors off, every slice of series 0 gets the first fill.
    /// </summary>
    public Fill ResolvePieFill(PieSeries series, int seriesIndex, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PieFills.Count)
        {
            fill = series.PieFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PieFill;
        }
        if (fill == null)
        {
            fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// The raw per-point sunburst fill, or null when it is not set or pointIndex is out of range.
    /// </summary>
    public Fill GetSunburstFill(SunburstSeries series, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.Fills.Count)
        {
            fill = series.Fills[pointIndex];
        }
        return fill;
    }

    /// <summary>
    /// Sunburst segments: per-point Fills entry, then the series Fill, then a palette fill that
    /// varies per point regardless of VaryColors. For example, pointIndex 14 gives 14 % 6 = 2.
    /// </summary>
    public Fill ResolveSunburstFill(SunburstSeries series, int seriesIndex, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.Fills.Count)
        {
            fill = series.Fills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.Fill;
        }
        if (fill == null)
        {
            fill = SeriesFills[((pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Palette fill by a plain index, with dimming applied. index must not be negative, since C#
    /// keeps the sign of the dividend, and -1 % 6 is -1.
    /// </summary>
    internal Fill GetDefaultFill(int index)
    {
        Fill fill = SeriesFills[index % SeriesFills.Length];
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Pie bottom bevel: per-slice entry, then the series value, then the shared NoBevel.
    /// </summary>
    public Bevel ResolvePieBottomBevel(PieSeries series, int seriesIndex, int pointIndex)
    {
        Bevel bevel = null;
        if (0 <= pointIndex && pointIndex < series.BottomBevels.Count)
        {
            bevel = series.BottomBevels[pointIndex];
        }
        if (bevel == null)
        {
            bevel = series.BottomBevel;
        }
        if (bevel == null)
        {
            bevel = EmptyBevel;
        }
        return bevel;
    }

    /// <summary>
    /// Pie top bevel, with the same order and default.
    /// </summary>
    public Bevel ResolvePieTopBevel(PieSeries series, int seriesIndex, int pointIndex)
    {
        Bevel bevel = null;
        if (0 <= pointIndex && pointIndex < series.TopBevels.Count)
        {
            bevel = series.TopBevels[pointIndex];
        }
        if (bevel == null)
        {
            bevel = series.TopBevel;
        }
        if (bevel == null)
        {
            bevel = EmptyBevel;
        }
        return bevel;
    }

    /// <summary>
    /// The detachment comes only from the per-slice list; there is no series-wide value. NaN marks
    /// an unset entry, so a NaN in the list, an index out of range, or -1 all give 0. For example,
    /// entries {0.1, NaN} make slice 1 return 0.
    /// </summary>
    public float GetPieDetachment(PieSeries series, int seriesIndex, int pointIndex)
    {
        float detachment = float.NaN;
        if (0 <= pointIndex && pointIndex < series.PieDetachments.Count)
        {
            detachment = series.PieDetachments[pointIndex];
        }
        if (float.IsNaN(detachment))
        {
            detachment = 0f;
        }
        return detachment;
    }

    /// <summary>
    /// Polar point outlines default to the thin palette set.
    /// </summary>
    public Line ResolvePolarPointBorder(PolarPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PointBorders.Count)
        {
            line = series.PointBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PointBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
            }
            else
            {
                line = ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Polar point interiors default to the solid palette fills.
    /// </summary>
    public Fill ResolvePolarPointFill(PolarPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PointFills.Count)
        {
            fill = series.PointFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PointFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Polar point markers cycle through the nine shared shapes.
    /// </summary>
    public Marker ResolvePolarPointMarker(PolarPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Marker marker = null;
        if (0 <= pointIndex && pointIndex < series.PointMarkers.Count)
        {
            marker = series.PointMarkers[pointIndex];
        }
        if (marker == null)
        {
            marker = series.PointMarker;
        }
        if (marker == null)
        {
            if (useSeriesIndex)
            {
                marker = SeriesMarkers[seriesIndex % SeriesMarkers.Length];
            }
            else
            {
                marker = SeriesMarkers[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesMarkers.Length];
            }
        }
        return marker;
    }

    /// <summary>
    /// Polar line strokes choose thin or thick by thinLine, as in ResolveXYLineBorderWithFallback,
    /// but report no usedSeriesBorder flag.
    /// </summary>
    public Line ResolvePolarLineBorder(PolarLineSeries series, int seriesIndex, int pointIndex, bool thinLine, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.LineBorders.Count)
        {
            line = series.LineBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.LineBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = thinLine ? ThinSeriesLines[seriesIndex % ThinSeriesLines.Length] : ThickSeriesLines[seriesIndex % ThickSeriesLines.Length];
            }
            else
            {
                line = thinLine ? ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length] : ThickSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThickSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Polar line fills use the usual order of per-point, series and palette.
    /// </summary>
    public Fill ResolvePolarLineFill(PolarLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.LineFills.Count)
        {
            fill = series.LineFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.LineFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Marker outlines on polar lines default to the thin set.
    /// </summary>
    public Line ResolvePolarLinePointBorder(PolarLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PointBorders.Count)
        {
            line = series.PointBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PointBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
            }
            else
            {
                line = ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Marker interiors on polar lines.
    /// </summary>
    public Fill ResolvePolarLinePointFill(PolarLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PointFills.Count)
        {
            fill = series.PointFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PointFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Marker shapes on polar lines.
    /// </summary>
    public Marker ResolvePolarLinePointMarker(PolarLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Marker marker = null;
        if (0 <= pointIndex && pointIndex < series.PointMarkers.Count)
        {
            marker = series.PointMarkers[pointIndex];
        }
        if (marker == null)
        {
            marker = series.PointMarker;
        }
        if (marker == null)
        {
            if (useSeriesIndex)
            {
                marker = SeriesMarkers[seriesIndex % SeriesMarkers.Length];
            }
            else
            {
                marker = SeriesMarkers[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesMarkers.Length];
            }
        }
        return marker;
    }

    /// <summary>
    /// Polar area outlines default to no line.
    /// </summary>
    public Line ResolvePolarAreaBorder(PolarAreaSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.AreaBorders.Count)
        {
            line = series.AreaBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.AreaBorder;
        }
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Polar area fills default by seriesIndex only, so VaryColors does not split an area into
    /// colours.
    /// </summary>
    public Fill ResolvePolarAreaFill(PolarAreaSeries series, int seriesIndex, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.AreaFills.Count)
        {
            fill = series.AreaFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.AreaFill;
        }
        if (fill == null)
        {
            fill = SeriesFills[seriesIndex % SeriesFills.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Radar point outlines default to the thin palette set.
    /// </summary>
    public Line ResolveRadarPointBorder(RadarPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.PointBorders.Count)
        {
            line = series.PointBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PointBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
            }
            else
            {
                line = ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Radar point interiors.
    /// </summary>
    public Fill ResolveRadarPointFill(RadarPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PointFills.Count)
        {
            fill = series.PointFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PointFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Radar point marker shapes from the nine-shape cycle.
    /// </summary>
    public Marker ResolveRadarPointMarker(RadarPointSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Marker marker = null;
        if (0 <= pointIndex && pointIndex < series.PointMarkers.Count)
        {
            marker = series.PointMarkers[pointIndex];
        }
        if (marker == null)
        {
            marker = series.PointMarker;
        }
        if (marker == null)
        {
            if (useSeriesIndex)
            {
                marker = SeriesMarkers[seriesIndex % SeriesMarkers.Length];
            }
            else
            {
                marker = SeriesMarkers[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesMarkers.Length];
            }
        }
        return marker;
    }

    /// <summary>
    /// Radar line strokes choose between the thin and thick sets by thinLine.
    /// </summary>
    public Line ResolveRadarLineBorder(RadarLineSeries series, int seriesIndex, int pointIndex, bool thinLine, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.LineBorders.Count)
        {
            line = series.LineBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.LineBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = thinLine ? ThinSeriesLines[seriesIndex % ThinSeriesLines.Length] : ThickSeriesLines[seriesIndex % ThickSeriesLines.Length];
            }
            else
            {
                line = thinLine ? ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length] : ThickSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThickSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Radar line fills.
    /// </summary>
    public Fill ResolveRadarLineFill(RadarLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.LineFills.Count)
        {
            fill = series.LineFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.LineFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Radar line marker outlines default to the thin set.
    /// </summary>
    public Line ResolveRadarLinePointBorder(RadarLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Line line = null;
        if (0 <= pointIndex & pointIndex < series.PointBorders.Count)
        {
            line = series.PointBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.PointBorder;
        }
        if (line == null)
        {
            if (useSeriesIndex)
            {
                line = ThinSeriesLines[seriesIndex % ThinSeriesLines.Length];
            }
            else
            {
                line = ThinSeriesLines[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % ThinSeriesLines.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Radar line marker interiors.
    /// </summary>
    public Fill ResolveRadarLinePointFill(RadarLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.PointFills.Count)
        {
            fill = series.PointFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.PointFill;
        }
        if (fill == null)
        {
            if (useSeriesIndex)
            {
                fill = SeriesFills[seriesIndex % SeriesFills.Length];
            }
            else
            {
                fill = SeriesFills[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesFills.Length];
            }
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Radar line marker shapes.
    /// </summary>
    public Marker ResolveRadarLinePointMarker(RadarLineSeries series, int seriesIndex, int pointIndex, bool useSeriesIndex)
    {
        Marker marker = null;
        if (0 <= pointIndex && pointIndex < series.PointMarkers.Count)
        {
            marker = series.PointMarkers[pointIndex];
        }
        if (marker == null)
        {
            marker = series.PointMarker;
        }
        if (marker == null)
        {
            if (useSeriesIndex)
            {
                marker = SeriesMarkers[seriesIndex % SeriesMarkers.Length];
            }
            else
            {
                marker = SeriesMarkers[((series.VaryColors && pointIndex != -1) ? pointIndex : seriesIndex) % SeriesMarkers.Length];
            }
        }
        return marker;
    }

    /// <summary>
    /// Radar area outlines default to no line.
    /// </summary>
    public Line ResolveRadarAreaBorder(RadarAreaSeries series, int seriesIndex, int pointIndex)
    {
        Line line = null;
        if (0 <= pointIndex && pointIndex < series.AreaBorders.Count)
        {
            line = series.AreaBorders[pointIndex];
        }
        if (line == null)
        {
            line = series.AreaBorder;
        }
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Radar area fills by seriesIndex, as for the other area kinds.
    /// </summary>
    public Fill ResolveRadarAreaFill(RadarAreaSeries series, int seriesIndex, int pointIndex)
    {
        Fill fill = null;
        if (0 <= pointIndex && pointIndex < series.AreaFills.Count)
        {
            fill = series.AreaFills[pointIndex];
        }
        if (fill == null)
        {
            fill = series.AreaFill;
        }
        if (fill == null)
        {
            fill = SeriesFills[seriesIndex % SeriesFills.Length];
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// A wall has no border unless one is set.
    /// </summary>
    public Line ResolveWallBorder(Wall wall)
    {
        Line line = wall.Border;
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// A wall is transparent unless a fill is set.
    /// </summary>
    public Fill ResolveWallFill(Wall wall)
    {
        Fill fill = wall.Fill;
        if (fill == null)
        {
            fill = EmptyFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Index axis titles fall back to the shared Arial 9 title font. The font is returned as is,
    /// since dimming does not apply to fonts.
    /// </summary>
    public Font ResolveIndexAxisTitleFont(IndexAxis axis)
    {
        Font font = axis.TitleTextFont;
        if (font == null)
        {
            font = AxisTitleFont;
        }
        return font;
    }

    /// <summary>
    /// Index axis tick labels fall back to the shared Arial 9 label font, a separate object from
    /// the title font.
    /// </summary>
    public Font ResolveIndexAxisLabelFont(IndexAxis axis)
    {
        Font font = axis.LabelTextFont;
        if (font == null)
        {
            font = AxisLabelFont;
        }
        return font;
    }

    /// <summary>
    /// Index axis title text defaults to the black text fill.
    /// </summary>
    public Fill ResolveIndexAxisTitleFill(IndexAxis axis)
    {
        Fill fill = axis.TitleTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Index axis label text defaults to black as well.
    /// </summary>
    public Fill ResolveIndexAxisLabelFill(IndexAxis axis)
    {
        Fill fill = axis.LabelTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// The ruler line along the index axis defaults to the shared gray line.
    /// </summary>
    public Line ResolveIndexAxisRulerLine(IndexAxis axis)
    {
        Line line = axis.RulerLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Major grid lines of the index axis default to gray.
    /// </summary>
    public Line ResolveIndexAxisMajorGridLine(IndexAxis axis)
    {
        Line line = axis.MajorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Minor grid lines default to the same gray line as the major ones, so only a configured line
    /// tells the two apart.
    /// </summary>
    public Line ResolveIndexAxisMinorGridLine(IndexAxis axis)
    {
        Line line = axis.MinorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Value axis titles fall back to the shared title font.
    /// </summary>
    public Font ResolveValueAxisTitleFont(ValueAxis axis)
    {
        Font font = axis.TitleTextFont;
        if (font == null)
        {
            font = AxisTitleFont;
        }
        return font;
    }

    /// <summary>
    /// Value axis labels fall back to the shared label font.
    /// </summary>
    public Font ResolveValueAxisLabelFont(ValueAxis axis)
    {
        Font font = axis.LabelTextFont;
        if (font == null)
        {
            font = AxisLabelFont;
        }
        return font;
    }

    /// <summary>
    /// Value axis title text defaults to black.
    /// </summary>
    public Fill ResolveValueAxisTitleFill(ValueAxis axis)
    {
        Fill fill = axis.TitleTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Value axis label text defaults to black.
    /// </summary>
    public Fill ResolveValueAxisLabelFill(ValueAxis axis)
    {
        Fill fill = axis.LabelTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// The value axis ruler defaults to gray.
    /// </summary>
    public Line ResolveValueAxisRulerLine(ValueAxis axis)
    {
        Line line = axis.RulerLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Value axis major grid lines default to gray.
    /// </summary>
    public Line ResolveValueAxisMajorGridLine(ValueAxis axis)
    {
        Line line = axis.MajorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Value axis minor grid lines default to gray.
    /// </summary>
    public Line ResolveValueAxisMinorGridLine(ValueAxis axis)
    {
        Line line = axis.MinorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Polar angle axis titles fall back to the shared title font.
    /// </summary>
    public Font ResolvePolarAngleAxisTitleFont(PolarAngleAxis axis)
    {
        Font font = axis.TitleTextFont;
        if (font == null)
        {
            font = AxisTitleFont;
        }
        return font;
    }

    /// <summary>
    /// Polar angle axis labels fall back to the shared label font.
    /// </summary>
    public Font ResolvePolarAngleAxisLabelFont(PolarAngleAxis axis)
    {
        Font font = axis.LabelTextFont;
        if (font == null)
        {
            font = AxisLabelFont;
        }
        return font;
    }

    /// <summary>
    /// Polar angle axis title text defaults to black.
    /// </summary>
    public Fill ResolvePolarAngleAxisTitleFill(PolarAngleAxis axis)
    {
        Fill fill = axis.TitleTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Polar angle axis label text defaults to black.
    /// </summary>
    public Fill ResolvePolarAngleAxisLabelFill(PolarAngleAxis axis)
    {
        Fill fill = axis.LabelTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// The polar angle axis ruler defaults to gray.
    /// </summary>
    public Line ResolvePolarAngleAxisRulerLine(PolarAngleAxis axis)
    {
        Line line = axis.RulerLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Polar angle major grid lines default to gray.
    /// </summary>
    public Line ResolvePolarAngleAxisMajorGridLine(PolarAngleAxis axis)
    {
        Line line = axis.MajorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Polar angle minor grid lines default to gray.
    /// </summary>
    public Line ResolvePolarAngleAxisMinorGridLine(PolarAngleAxis axis)
    {
        Line line = axis.MinorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Polar radius axis titles fall back to the shared title font.
    /// </summary>
    public Font ResolvePolarRadiusAxisTitleFont(PolarRadiusAxis axis)
    {
        Font font = axis.TitleTextFont;
        if (font == null)
        {
            font = AxisTitleFont;
        }
        return font;
    }

    /// <summary>
    /// Polar radius axis labels fall back to the shared label font.
    /// </summary>
    public Font ResolvePolarRadiusAxisLabelFont(PolarRadiusAxis axis)
    {
        Font font = axis.LabelTextFont;
        if (font == null)
        {
            font = AxisLabelFont;
        }
        return font;
    }

    /// <summary>
    /// Polar radius axis title text defaults to black.
    /// </summary>
    public Fill ResolvePolarRadiusAxisTitleFill(PolarRadiusAxis axis)
    {
        Fill fill = axis.TitleTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Polar radius axis label text defaults to black.
    /// </summary>
    public Fill ResolvePolarRadiusAxisLabelFill(PolarRadiusAxis axis)
    {
        Fill fill = axis.LabelTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// The polar radius axis ruler defaults to gray.
    /// </summary>
    public Line ResolvePolarRadiusAxisRulerLine(PolarRadiusAxis axis)
    {
        Line line = axis.RulerLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Polar radius major grid lines default to gray.
    /// </summary>
    public Line ResolvePolarRadiusAxisMajorGridLine(PolarRadiusAxis axis)
    {
        Line line = axis.MajorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Polar radius minor grid lines default to gray.
    /// </summary>
    public Line ResolvePolarRadiusAxisMinorGridLine(PolarRadiusAxis axis)
    {
        Line line = axis.MinorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Radar index axis titles fall back to the shared title font.
    /// </summary>
    public Font ResolveRadarIndexAxisTitleFont(RadarIndexAxis axis)
    {
        Font font = axis.TitleTextFont;
        if (font == null)
        {
            font = AxisTitleFont;
        }
        return font;
    }

    /// <summary>
    /// Radar index axis labels fall back to the shared label font.
    /// </summary>
    public Font ResolveRadarIndexAxisLabelFont(RadarIndexAxis axis)
    {
        Font font = axis.LabelTextFont;
        if (font == null)
        {
            font = AxisLabelFont;
        }
        return font;
    }

    /// <summary>
    /// Radar index axis title text defaults to black.
    /// </summary>
    public Fill ResolveRadarIndexAxisTitleFill(RadarIndexAxis axis)
    {
        Fill fill = axis.TitleTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Radar index axis label text defaults to black.
    /// </summary>
    public Fill ResolveRadarIndexAxisLabelFill(RadarIndexAxis axis)
    {
        Fill fill = axis.LabelTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// The radar index axis ruler defaults to gray.
    /// </summary>
    public Line ResolveRadarIndexAxisRulerLine(RadarIndexAxis axis)
    {
        Line line = axis.RulerLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Radar index major grid lines default to gray.
    /// </summary>
    public Line ResolveRadarIndexAxisMajorGridLine(RadarIndexAxis axis)
    {
        Line line = axis.MajorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Radar index minor grid lines default to gray.
    /// </summary>
    public Line ResolveRadarIndexAxisMinorGridLine(RadarIndexAxis axis)
    {
        Line line = axis.MinorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Radar value axis titles fall back to the shared title font.
    /// </summary>
    public Font ResolveRadarValueAxisTitleFont(RadarValueAxis axis)
    {
        Font font = axis.TitleTextFont;
        if (font == null)
        {
            font = AxisTitleFont;
        }
        return font;
    }

    /// <summary>
    /// Radar value axis labels fall back to the shared label font.
    /// </summary>
    public Font ResolveRadarValueAxisLabelFont(RadarValueAxis axis)
    {
        Font font = axis.LabelTextFont;
        if (font == null)
        {
            font = AxisLabelFont;
        }
        return font;
    }

    /// <summary>
    /// Radar value axis title text defaults to black.
    /// </summary>
    public Fill ResolveRadarValueAxisTitleFill(RadarValueAxis axis)
    {
        Fill fill = axis.TitleTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Radar value axis label text defaults to black.
    /// </summary>
    public Fill ResolveRadarValueAxisLabelFill(RadarValueAxis axis)
    {
        Fill fill = axis.LabelTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// The radar value axis ruler defaults to gray.
    /// </summary>
    public Line ResolveRadarValueAxisRulerLine(RadarValueAxis axis)
    {
        Line line = axis.RulerLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Radar value major grid lines default to gray.
    /// </summary>
    public Line ResolveRadarValueAxisMajorGridLine(RadarValueAxis axis)
    {
        Line line = axis.MajorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Radar value minor grid lines default to gray.
    /// </summary>
    public Line ResolveRadarValueAxisMinorGridLine(RadarValueAxis axis)
    {
        Line line = axis.MinorGridLine;
        if (line == null)
        {
            line = GrayLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Tick text reads the same LabelTextFont as ResolveRadarValueAxisLabelFont, so ticks and
    /// labels always share a font.
    /// </summary>
    public Font ResolveRadarValueAxisTickFont(RadarValueAxis axis)
    {
        Font font = axis.LabelTextFont;
        if (font == null)
        {
            font = AxisLabelFont;
        }
        return font;
    }

    /// <summary>
    /// Tick text fill likewise reads LabelTextFill, so it always matches the label colour.
    /// </summary>
    public Fill ResolveRadarValueAxisTickFill(RadarValueAxis axis)
    {
        Fill fill = axis.LabelTextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Stripes default to a solid light gray fill with all three channels at 211.
    /// </summary>
    public Fill ResolveStripeFill(Stripe stripe)
    {
        Fill fill = stripe.Fill;
        if (fill == null)
        {
            fill = StripeFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Label areas have no outline unless one is set.
    /// </summary>
    public Line ResolveLabelAreaBorder(LabelArea area)
    {
        Line line = area.Border;
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Label areas are transparent unless a fill is set.
    /// </summary>
    public Fill ResolveLabelAreaFill(LabelArea area)
    {
        Fill fill = area.Fill;
        if (fill == null)
        {
            fill = EmptyFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Label area text falls back to Arial 12, the only default font larger than 9.
    /// </summary>
    public Font ResolveLabelAreaTextFont(LabelArea area)
    {
        Font font = area.TextFont;
        if (font == null)
        {
            font = LabelAreaFont;
        }
        return font;
    }

    /// <summary>
    /// Label area text defaults to the black text fill.
    /// </summary>
    public Fill ResolveLabelAreaTextFill(LabelArea area)
    {
        Fill fill = area.TextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// The theme fill of the n-th legend entry, where a renderer has no series style at hand.
    /// </summary>
    internal Fill ResolveLegendEntryFill(int entryIndex)
    {
        // Math.Abs folds negative indexes onto the palette, e.g. -7 becomes 7 and 7 % 6 = 1.
        // int.MinValue cannot be folded, and Math.Abs throws OverflowException for it.
        return ChartDrawingHelpers.ToGrayscaleFill(SeriesFills[Math.Abs(entryIndex) % SeriesFills.Length], dimmed);
    }

    /// <summary>
    /// Legend areas have no outline unless one is set.
    /// </summary>
    public Line ResolveLegendAreaBorder(LegendArea area)
    {
        Line line = area.Border;
        if (line == null)
        {
            line = EmptyLine;
        }
        return ChartDrawingHelpers.ToGrayscaleLine(line, dimmed);
    }

    /// <summary>
    /// Legend areas are transparent unless a fill is set.
    /// </summary>
    public Fill ResolveLegendAreaFill(LegendArea area)
    {
        Fill fill = area.Fill;
        if (fill == null)
        {
            fill = EmptyFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Legend text falls back to the shared Arial 9 legend font.
    /// </summary>
    public Font ResolveLegendAreaTextFont(LegendArea area)
    {
        Font font = area.TextFont;
        if (font == null)
        {
            font = LegendFont;
        }
        return font;
    }

    /// <summary>
    /// Legend text defaults to the black text fill.
    /// </summary>
    public Fill ResolveLegendAreaTextFill(LegendArea area)
    {
        Fill fill = area.TextFill;
        if (fill == null)
        {
            fill = TextFill;
        }
        return ChartDrawingHelpers.ToGrayscaleFill(fill, dimmed);
    }

    /// <summary>
    /// Dims a colour by the opaque rule, unless the colour itself is partly transparent; see
    /// ApplyColorDimming.
    /// </summary>
    public Color DimColor(Color color)
    {
        return ApplyColorDimming(color, false);
    }

    /// <summary>
    /// Makes a colour weaker in one of two ways. The alpha is divided by three when useAlpha is set
    /// or the colour is not fully opaque. Otherwise each channel is moved two thirds of the way
    /// toward white and an opaque colour is returned.
    /// </summary>
    public Color ApplyColorDimming(Color color, bool useAlpha)
    {
        int divisor = 3;

        // color.A is a byte and always at least 0, so this test is true for any alpha from 0 to
        // 254. The else branch therefore runs only for alpha 255 without useAlpha.
        if (useAlpha == true || (color.A >= 0 && color.A < 255))
        {
            // Integer division truncates: alpha 200 becomes 66 and alpha 2 becomes 0, while red,
            // green and blue are kept.
            return Color.FromArgb(color.A / divisor, color.R, color.G, color.B);
        }
        else
        {
            // Only reached with alpha 255, so scale is 255 / 255 = 1 and the division below leaves
            // the values unchanged.
            int scale = 255 / color.A;
            // Each channel becomes 170 plus a third of itself: red 79 gives 255 - 85 + 26 = 196,
            // black gives 170 and white stays 255. The three-argument Color.FromArgb returns a
            // fully opaque colour.
            return Color.FromArgb((255 - 255 / divisor + (color.R / divisor)) / scale, (255 - 255 / divisor + (color.G / divisor)) / scale, (255 - 255 / divisor + (color.B / divisor)) / scale);
        }
    }

    /// <summary>
    /// Dims a fill by the opaque rule, unless its colours are partly transparent.
    /// </summary>
    public Fill DimFill(Fill fill)
    {
        return ApplyFillDimming(fill, false);
    }

    /// <summary>
    /// Returns a new SolidFill or GradientFill with dimmed colours. Any other fill kind, such as
    /// NoFill, is returned as the same object, undimmed.
    /// </summary>
    public Fill ApplyFillDimming(Fill fill, bool useAlpha)
    {
        if (fill is SolidFill)
        {
            SolidFill solidFill = fill as SolidFill;

            Color color = ApplyColorDimming(solidFill.Color, useAlpha);
            return new SolidFill(color);
        }
        else if (fill is GradientFill)
        {
            GradientFill gradientFill = fill as GradientFill;
            // Both gradient end colours are dimmed by the same rule and the gradient Style is
            // kept, so the direction and shape stay the same.
            return new GradientFill(ApplyColorDimming(gradientFill.Color0, useAlpha), ApplyColorDimming(gradientFill.Color1, useAlpha), gradientFill.Style);
        }
        return fill;
    }

    /// <summary>
    /// Dims a line by the opaque rule, unless its colour is partly transparent.
    /// </summary>
    public Line DimLine(Line line)
    {
        return ApplyLineDimming(line, false);
    }

    /// <summary>
    /// Rebuilds solid lines with a dimmed colour, copying the other properties the constructors
    /// take. Other line kinds, such as NoLine, are returned as the same object.
    /// </summary>
    public Line ApplyLineDimming(Line line, bool useAlpha)
    {
        if (line is EnhancedSolidLine)
        {
            EnhancedSolidLine enhancedLine = line as EnhancedSolidLine;
            Color color = ApplyColorDimming(enhancedLine.Color, useAlpha);
            // Width, compound, dash, cap, join and both arrow types and sizes are copied over, so
            // only the colour differs from the input line.
            return new EnhancedSolidLine(color, enhancedLine.Width, enhancedLine.CompoundType, enhancedLine.DashType, enhancedLine.CapType, enhancedLine.JoinType, enhancedLine.BeginArrowType, enhancedLine.EndArrowType, enhancedLine.BeginArrowSize, enhancedLine.EndArrowSize);
        }
        else if (line is SolidLine)
        {
            SolidLine solidLine = line as SolidLine;
            Color color = ApplyColorDimming(solidLine.Color, useAlpha);
            // A plain SolidLine keeps only its width besides the new colour.
            return new SolidLine(color, solidLine.Width);
        }
        return line;
    }

    /// <summary>
    ///  Black Color of Text and Lines 
    /// </summary>
    static Color BlackColor = Color.FromArgb(255, 0, 0, 0);
    /// <summary>
    ///  Gray Color of Axis and Grid Lines 
    /// </summary>
    static Color GrayColor = Color.FromArgb(255, 128, 128, 128);
    /// <summary>
    /// White Color 
    /// </summary>
    static Color WhiteColor = Color.FromArgb(255, 255, 255, 255);
    /// <summary>
    /// Positive Color in Waterfall 
    /// </summary>
    static Color IncreaseColor = Color.FromArgb(255, 91, 155, 213);
    /// <summary>
    /// Negative Color in Waterfall 
    /// </summary>
    static Color DecreaseColor = Color.FromArgb(255, 237, 125, 49);
    /// <summary>
    /// Total Color in Waterfall 
    /// </summary>
    static Color TotalColor = Color.FromArgb(255, 165, 165, 165);
    /// <summary>
    /// Line Colors 
    /// </summary>
    static Color[] LineColors = { Color.FromArgb(255, 49, 99, 159), Color.FromArgb(255, 162, 50, 47), Color.FromArgb(255, 125, 157, 59), Color.FromArgb(255, 98, 70, 132), Color.FromArgb(255, 45, 142, 168), Color.FromArgb(255, 217, 120, 40) };
    /// <summary>
    /// Fill Colors 
    /// </summary>
    internal static Color[] Palette = { Color.FromArgb(255, 79, 129, 189), Color.FromArgb(255, 192, 80, 77), Color.FromArgb(255, 155, 187, 89), Color.FromArgb(255, 128, 100, 162), Color.FromArgb(255, 75, 172, 198), Color.FromArgb(255, 247, 150, 70) };
    /// <summary>
    /// Uncolored Background 
    /// </summary>
    static Fill EmptyFill = new NoFill();
    /// <summary>
    /// Solid Stroke Fill of Labels and Axis 
    /// </summary>
    static Fill TextFill = new SolidFill(BlackColor);
    /// <summary>
    /// Solid White Fill of Chart 
    /// </summary>
    static Fill WhiteFill = new SolidFill(WhiteColor);
    /// <summary>
    /// Solid Red Fill of highlighted labels 
    /// </summary>
    static Fill HighlightTextFill = new SolidFill(Color.Red);
    /// <summary>
    /// Solid Blue Fill 
    /// </summary>
    static Fill IncreaseDefaultFill = new SolidFill(IncreaseColor);
    /// <summary>
    /// Solid Orange Fill 
    /// </summary>
    static Fill DecreaseDefaultFill = new SolidFill(DecreaseColor);
    /// <summary>
    /// Solid Gray Fill 
    /// </summary>
    static Fill TotalDefaultFill = new SolidFill(TotalColor);
    /// <summary>
    /// Solid Series Fills 
    /// </summary>
    static Fill[] SeriesFills = { new SolidFill(Palette[0]), new SolidFill(Palette[1]), new SolidFill(Palette[2]), new SolidFill(Palette[3]), new SolidFill(Palette[4]), new SolidFill(Palette[5])};
    /// <summary>
    /// Uncolored Lines 
    /// </summary>
    static Line EmptyLine = new NoLine();
    /// <summary>
    /// Solid Gray Lines 
    /// </summary>
    static Line GrayLine = new SolidLine(GrayColor);
    /// <summary>
    /// Solid Black Lines 
    /// </summary>
    static Line BlackLine = new SolidLine(BlackColor);
    /// <summary>
    /// Solid Blue Lines 
    /// </summary>
    static Line IncreaseLine = new SolidLine(IncreaseColor);
    /// <summary>
    /// Solid Orange Lines 
    /// </summary>
    static Line DecreaseLine = new SolidLine(DecreaseColor);
    /// <summary>
    /// Solid Gray Lines 
    /// </summary>
    static Line TotalLine = new SolidLine(TotalColor);
    /// <summary>
    /// Solid Lines 
    /// </summary>
    static Line[] ThinSeriesLines = { new SolidLine(Palette[0], 0.75F), new SolidLine(Palette[1], 0.75F), new SolidLine(Palette[2], 0.75F), new SolidLine(Palette[3], 0.75F), new SolidLine(Palette[4], 0.75F), new SolidLine(Palette[5], 0.75F) };
    /// <summary>
    /// Solid Lines of Line Colors 
    /// </summary>
    static Line[] LineColorLines = { new SolidLine(LineColors[0], 0.75F), new SolidLine(LineColors[1], 0.75F), new SolidLine(LineColors[2], 0.75F), new SolidLine(LineColors[3], 0.75F), new SolidLine(LineColors[4], 0.75F), new SolidLine(LineColors[5], 0.75F)};
    /// <summary>
    /// Bold Solid Lines 
    /// </summary>
    static Line[] ThickSeriesLines = { new SolidLine(Palette[0], 2.25F), new SolidLine(Palette[1], 2.25F), new SolidLine(Palette[2], 2.25F), new SolidLine(Palette[3], 2.25F), new SolidLine(Palette[4], 2.25F), new SolidLine(Palette[5], 2.25F) };

    /// <summary>
    /// One shared NoMarker, returned by ResolveLinePointMarker whenever hideMarker suppresses the
    /// default shape.
    /// </summary>
    static Marker EmptyMarker = new NoMarker();
    /// <summary>
    /// Nine shapes, all size 7, where the palettes have six entries, so marker and colour cycles
    /// drift apart. For example, seriesIndex 6 gets the first fill but the Plus shape at index 6.
    /// </summary>
    static Marker[] SeriesMarkers = { new BuiltinMarker(MarkerShape.Diamond, 7), new BuiltinMarker(MarkerShape.Square, 7), new BuiltinMarker(MarkerShape.Triangle, 7), new BuiltinMarker(MarkerShape.X, 7), new BuiltinMarker(MarkerShape.Star, 7), new BuiltinMarker(MarkerShape.Circle, 7), new BuiltinMarker(MarkerShape.Plus, 7), new BuiltinMarker(MarkerShape.Dot, 7),
                            new BuiltinMarker(MarkerShape.Dash, 7) };
    /// <summary>
    /// One shared NoBevel, the default for every bar, high-low bar and pie bevel lookup.
    /// </summary>
    static Bevel EmptyBevel = new NoBevel();
    /// <summary>
    /// Solid Light Gray Fill of Stripes 
    /// </summary>
    static Fill StripeFill = new SolidFill(Color.FromArgb(255, 211, 211, 211));
    /// <summary>
    /// Axis Title Text Font 
    /// </summary>
    static Font AxisTitleFont = new System.Drawing.Font("Arial", 9);
    /// <summary>
    /// Axis Label Text Font 
    /// </summary>
    static Font AxisLabelFont = new System.Drawing.Font("Arial", 9);
    /// <summary>
    /// Label Text Font 
    /// </summary>
    static Font LabelFont = new System.Drawing.Font("Arial", 9);
    /// <summary>
    /// Label Area Text Font 
    /// </summary>
    static Font LabelAreaFont = new System.Drawing.Font("Arial", 12);
    /// <summary>
    /// Legend Text Font 
    /// </summary>
    static Font LegendFont = new System.Drawing.Font("Arial", 9);
}
