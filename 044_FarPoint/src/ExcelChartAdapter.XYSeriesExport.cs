/*
 * Turns the XY and XYZ plot areas of a Spread chart model into SeriesCache records, one per
 * accepted series. ConvertXYPlotArea and ConvertXYZPlotArea run the axis bookkeeping once per plot
 * area, then walk its series, skip empty ones and dispatch each by concrete type to a Convert
 * method. That method builds a SeriesCache (data, series pattern, per-point patterns, labels) and
 * files it into one of two caller-supplied lists by Y axis. The class fields are shared state
 * across calls: seriesTypes gates which kinds are read, the axis-id fields decide whether and
 * where a cache is kept, and seriesIndex numbers kept caches in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FarPoint.Excel;
using FarPoint.Win.Chart;

internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
{
    /// <summary>
    /// Running number stamped on each new SeriesCache; it only advances when a cache is actually
    /// added to one of the output lists, so kept series are numbered without gaps.
    /// </summary>
    int seriesIndex;
    /// <summary>
    /// Series kinds this conversion accepts; point and line series are read only if their type is
    /// already listed, and bubble series append to it.
    /// </summary>
    List<SeriesType> seriesTypes;
    /// <summary>
    /// Plot area layout kinds; containing Window or Tile sends every accepted point or line series
    /// to the first output list, whatever its Y axis.
    /// </summary>
    List<PlotAreaType> plotAreaTypes;
    /// <summary>
    /// Y axis ids a series must reference to be kept; with an empty list no point, line or bubble
    /// series is added.
    /// </summary>
    List<int> yAxisIds;
    /// <summary>
    /// Y axis id whose series go to the first output list; series on any other known Y axis go to
    /// the second list unless the plot area type overrides it.
    /// </summary>
    int primaryYAxisId;
    /// <summary>
    /// X axis ids a series' XAxisId must match to be kept; empty means every series is dropped.
    /// </summary>
    List<int> categoryIndexes;

    /// <summary>
    /// Builds the drop-bar record from a border, a fill and a fraction; the fraction is stored as a
    /// whole percent in PcGap.
    /// </summary>
    private DropBarInfo CreateDropBarInfo(Line iBorder, Fill iArea, float iOverlapPercent)
    {
        DropBarInfo aDropBarInfo;

        aDropBarInfo = new DropBarInfo();
        aDropBarInfo.DropBarFormat = new Pattern();
        // Scaled by 100 and truncated toward zero by the short cast, e.g. 0.5 gives 50 and 0.125
        // gives 12 (12.5 truncated).
        aDropBarInfo.PcGap = (short)(iOverlapPercent * 100d);

        BorderLine aBorderLine = ConvertBorderLine(iBorder);
        FillInfo aFillInfo = ConvertFill(iArea);

        // When both conversions return null the fresh Pattern keeps its defaults; if only one is
        // null, that null is still written alongside the other value.
        if (aBorderLine != null || aFillInfo != null)
        {
            aDropBarInfo.DropBarFormat.Border = aBorderLine;
            aDropBarInfo.DropBarFormat.Fill = aFillInfo;
        }

        return aDropBarInfo;
    }

    /// <summary>
    /// Returns true only when the plot area, its series and seriesTypes are all non-null and every
    /// series that survives the emptiness checks matches one of the three handled kinds. Accepted
    /// series are appended to the two lists; skipped null or empty series do not affect the result.
    /// </summary>
    private bool ConvertXYPlotArea(short iSpreadVersion, bool iBackward, XYPlotArea aXYPlotArea, List<SeriesCache> aLineBarSeriesC, List<SeriesCache> aLineOtherSerC)
    {
        bool retValue = false;
        if (aXYPlotArea != null && aXYPlotArea.Series != null && seriesTypes != null)
        {
            retValue = true;

            // Hook up the axes to serieses, for chart.
            UpdateAxisIds(aXYPlotArea.YAxes, aXYPlotArea.Series);
            CollectValueAxisIds(aXYPlotArea.XAxes);

            foreach (XYSeries aSeries in aXYPlotArea.Series)
            {
                if (aSeries != null)
                {
                    // Composite series skip the data check here; plain series need data of their
                    // own.
                    if (aSeries is ICompositeSeries || HasSeriesData(aSeries))
                    {
                        // A plain series passes straight through; a composite one must be visible
                        // and hold at least one child, otherwise it is silently skipped.
                        if (!(aSeries is ICompositeSeries) || (aSeries.Visible && ((aSeries as ICompositeSeries).Series.Count != 0)))
                        {
                            if (aSeries is XYPointSeries && seriesTypes.Contains(SeriesType.Scatter))
                            {
                                XYPointSeries aXYPointSeries = aSeries as XYPointSeries;
                                ConvertXYPointSeries(iSpreadVersion, iBackward, aXYPointSeries, aLineBarSeriesC, aLineOtherSerC);
                            }
                            else if (aSeries is XYLineSeries && seriesTypes.Contains(SeriesType.Line))
                            {
                                XYLineSeries aXYLineSeries = aSeries as XYLineSeries;
                                ConvertXYLineSeries(iSpreadVersion, iBackward, aXYLineSeries, aLineBarSeriesC, aLineOtherSerC);
                            }
                            else if (aSeries is XYBubbleSeries && (seriesTypes.Count == 0 || seriesTypes.Contains(SeriesType.Bubble)))
                            {
                                seriesTypes.Add(SeriesType.Bubble);
                                XYBubbleSeries aXYBubbleSeries = aSeries as XYBubbleSeries;
                                ConvertXYBubbleSeries(iSpreadVersion, iBackward, aXYBubbleSeries, aLineBarSeriesC, aLineOtherSerC);
                            }
                            else
                            {
                                // The loop keeps going after this, so later series are still
                                // converted and added; only the return value reports the mismatch.
                                retValue = false;// Return false!! if any series can not read.
                            }
                        }
                    }
                }
            }
        }

        return retValue;
    }

    /// <summary>
    /// Yes only when the layout list has Window or Tile; a null or empty list gives false.
    /// </summary>
    private bool ShouldUseSecondaryAxis()
    {
        if (plotAreaTypes == null || plotAreaTypes.Count == 0)
        {
            return false;
        }

        if (plotAreaTypes.Contains(PlotAreaType.Window) || plotAreaTypes.Contains(PlotAreaType.Tile))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Converts one scatter series and keeps it only if both of its axis ids are known. Example:
    /// with yAxisIds {1,2}, primaryYAxisId 1 and no Window/Tile layout, a series on Y axis 2 goes
    /// to aLineOtherSerC, one on Y axis 1 to aLineBarSeriesC, one on Y axis 3 is dropped.
    /// </summary>
    private void ConvertXYPointSeries(short iSpreadVersion, bool iBackward, XYPointSeries aXYPointSeries, List<SeriesCache> aLineBarSeriesC, List<SeriesCache> aLineOtherSerC)
    {
        if (aXYPointSeries != null)
        {            
            // The cache is built before the axis check, so a dropped series still runs all
            // conversions and its cache is discarded.
            SeriesCache retValue = CreateXYPointSeriesCache(iSpreadVersion, iBackward, aXYPointSeries);
            if (retValue != null && yAxisIds.Count > 0 && yAxisIds.Contains(aXYPointSeries.YAxisId) && categoryIndexes.Count > 0 && categoryIndexes.Contains(aXYPointSeries.XAxisId))
            {
                if (aXYPointSeries.YAxisId == primaryYAxisId || ShouldUseSecondaryAxis())
                {
                    aLineBarSeriesC.Add(retValue);
                }
                else
                {
                    aLineOtherSerC.Add(retValue);
                }
                // Advanced only for kept series: if three series are converted and the middle one
                // is dropped, the caches get indexes 0 and 1, the dropped one having been built
                // with 1 as well.
                seriesIndex++;
            }
        }
    }

    /// Function used to create scatter chart series from Spread describer.
    SeriesCache CreateXYPointSeriesCache(short iSpreadVersion, bool iBackward, XYPointSeries aXYPointSeries)
    {
        // Builds a scatter SeriesCache: data first, then a series pattern with the connecting line
        // switched off and the series marker applied, then per-point overrides, label settings,
        // number format and error bars.
        SeriesCache aSeriesCache = null;
        if (aXYPointSeries != null)
        {
            aSeriesCache = new SeriesCache();
            aSeriesCache.SeriesType = SeriesType.Scatter;
            aSeriesCache.SeriesIndex = seriesIndex;

            PopulateXYPointSeriesData(iSpreadVersion, iBackward, aXYPointSeries, aSeriesCache);

            aSeriesCache.VaryColors = aXYPointSeries.VaryColors;

            aSeriesCache.GapDepth = aXYPointSeries.GapDepth;

            // Style None hides the line between points, leaving only markers; SeriesPattern is
            // used without a null check, so a new SeriesCache must already hold one.
            aSeriesCache.SeriesPattern.Border = new BorderLine();
            aSeriesCache.SeriesPattern.Border.Style = LineStyle.None;
            aSeriesCache.SeriesPattern.MarkerBorder = ConvertBorderLine(aXYPointSeries.PointBorder);
            aSeriesCache.SeriesPattern.MarkerFill = ConvertFill(aXYPointSeries.PointFill);

            int aMarkSize;
            // GetMarkerType returns the marker kind and reports its size through the out value,
            // both stored on the pattern.
            aSeriesCache.SeriesPattern.LineMarker = GetMarkerType(aXYPointSeries.PointMarker, out aMarkSize);
            aSeriesCache.SeriesPattern.MarkSize = aMarkSize;

            // Built after the series marker is set, because each point pattern starts as a clone
            // of this series pattern.
            Dictionary<int, Pattern> theDataPointPattern = BuildXYPointDataPointPatterns(aXYPointSeries, aSeriesCache.SeriesPattern);
            if (theDataPointPattern != null && theDataPointPattern.Count > 0)
            {
                aSeriesCache.DataPointPattern = theDataPointPattern;
            }

            // The content flags and separator are copied only for visible labels; hidden labels
            // leave them at the SeriesCache defaults. Y values map to values and X values to the
            // category slot.
            if (aXYPointSeries.LabelVisible)
            {
                aSeriesCache.ShowValuesOnLabels = aXYPointSeries.LabelContainsYValue;
                aSeriesCache.ShowSeriesNameOnLabels = aXYPointSeries.LabelContainsSeriesName;
                aSeriesCache.ShowCatogryNameOnLabels = aXYPointSeries.LabelContainsXValue;

                aSeriesCache.LabelSeparator = aXYPointSeries.LabelSeparator;
            }
            // Direction, rotation and format are copied whether or not labels are visible.
            aSeriesCache.LabelTextDirection = ToVerticalTextType(aXYPointSeries.LabelTextDirection);
            aSeriesCache.LabelTextRotationAngle = aXYPointSeries.LabelRotationAngle;
            SetLabelFormat(aXYPointSeries.LabelFormatter, aXYPointSeries.LabelNumberFormat, aXYPointSeries.LabelNegativeRed, aSeriesCache);
            aSeriesCache.ErrorBars = CreateErrorBars(aXYPointSeries);
        }
        return aSeriesCache;
    }

    /// <summary>
    /// Copies name, name source, X values into the category slot and Y values into value slot 0;
    /// the bubble variant adds sizes in slot 1.
    /// </summary>
    void PopulateXYPointSeriesData(short iSpreadVersion, bool iBackward, XYPointSeries aXYPointSeries, SeriesCache aSeriesCache)
    {
        if (aSeriesCache != null && aXYPointSeries != null)
        {
            aSeriesCache.SeriesName = aXYPointSeries.SeriesName;
            SetSeriesNameSource(iSpreadVersion, iBackward, aXYPointSeries.SeriesNameDataSource, aSeriesCache);
            SetCategoryValues(iSpreadVersion, iBackward, aXYPointSeries.XValues, aSeriesCache);
            SetValues(iSpreadVersion, iBackward, 0, aXYPointSeries.YValues, aSeriesCache);
        }
    }

    /// <summary>
    /// Returns null when the series is hidden or has no per-point borders, fills or markers;
    /// otherwise one pattern per point from 0 to Count-1. Example: Count 5 with two PointFills
    /// gives five entries, where points 0 and 1 carry their own marker fill and points 2 to 4 are
    /// plain copies of the series pattern.
    /// </summary>
    Dictionary<int, Pattern> BuildXYPointDataPointPatterns(XYPointSeries aXYPointSeries, Pattern seriesPattern)
    {
        Dictionary<int, Pattern> dataPointPattern = null;
        if (aXYPointSeries != null && aXYPointSeries.Visible && HasPointFormatting(aXYPointSeries))
        {
            dataPointPattern = new Dictionary<int, Pattern>();
            for (int i = 0; i < aXYPointSeries.Count; i++)
            {
                // Cloning keeps per-point edits off the shared series pattern; a null series
                // pattern starts from an empty Pattern.
                Pattern thePattern = seriesPattern != null ? seriesPattern.Clone() : new Pattern();
                BorderLine aBorderLine = GetPointBorder(aXYPointSeries, i);
                FillInfo aFillInfo = GetPointFill(aXYPointSeries, i);
                BuiltinMarker marker = GetPointMarker(aXYPointSeries, i);

                if (aBorderLine != null)
                {
                    thePattern.MarkerBorder = aBorderLine;
                }

                if (aFillInfo != null)
                {
                    thePattern.MarkerFill = aFillInfo;
                }

                if (marker != null)
                {
                    int aSize;
                    thePattern.LineMarker = GetMarkerType(marker, out aSize);
                    thePattern.MarkSize = aSize;
                }

                dataPointPattern.Add(i, thePattern);
            }
        }
        return dataPointPattern;
    }

    /// <summary>
    /// True if any of the three per-point collections has at least one entry, even if that entry
    /// later converts to null.
    /// </summary>
    bool HasPointFormatting(XYPointSeries aXYPointSeries)
    {
        if (aXYPointSeries.PointBorders.Count > 0 ||
            aXYPointSeries.PointFills.Count > 0 ||
            aXYPointSeries.PointMarkers.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Null for an index past the end of PointBorders, which leaves the cloned series border in
    /// place for that point.
    /// </summary>
    BorderLine GetPointBorder(XYPointSeries aXYPointSeries, int index)
    {
        BorderLine aLine = null;
        if (index < aXYPointSeries.PointBorders.Count)
        {
            aLine = ConvertBorderLine(aXYPointSeries.PointBorders[index]);
        }
        return aLine;
    }

    FillInfo GetPointFill(XYPointSeries aXYPointSeries, int index)
    {
        FillInfo aFill = null;
        if (index < aXYPointSeries.PointFills.Count)
        {
            aFill = ConvertFill(aXYPointSeries.PointFills[index]);
        }
        return aFill;
    }

    /// <summary>
    /// Only BuiltinMarker entries are returned; null or other marker types give null, so that point
    /// keeps the series marker.
    /// </summary>
    BuiltinMarker GetPointMarker(XYPointSeries aXYPointSeries, int index)
    {
        BuiltinMarker aBuiltInMarker = null;
        if (index < aXYPointSeries.PointMarkers.Count)
        {
            if (aXYPointSeries.PointMarkers[index] != null && aXYPointSeries.PointMarkers[index] is BuiltinMarker)
            {
                aBuiltInMarker = aXYPointSeries.PointMarkers[index] as BuiltinMarker;
            }
        }
        return aBuiltInMarker;
    }

    /// <summary>
    /// Same acceptance and routing as the scatter case: kept only when both axis ids are known,
    /// sent to the first list on the primary Y axis or a Window/Tile layout, and seriesIndex
    /// advances only when kept.
    /// </summary>
    private void ConvertXYLineSeries(short iSpreadVersion, bool iBackward, XYLineSeries aXYLineSeries, List<SeriesCache> aLineBarSeriesC, List<SeriesCache> aLineOtherSerC)
    {
        if (aXYLineSeries != null)
        {            
            SeriesCache retValue = CreateXYLineSeriesCache(iSpreadVersion, iBackward, aXYLineSeries);
            if (retValue != null && yAxisIds.Count > 0 && yAxisIds.Contains(aXYLineSeries.YAxisId) && categoryIndexes.Count > 0 && categoryIndexes.Contains(aXYLineSeries.XAxisId))
            {
                if (aXYLineSeries.YAxisId == primaryYAxisId || ShouldUseSecondaryAxis())
                {
                    aLineBarSeriesC.Add(retValue);
                }
                else
                {
                    aLineOtherSerC.Add(retValue);
                }
                seriesIndex++;
            }
        }
    }

    /// <summary>
    /// Builds a line SeriesCache: the line border and fill form the series pattern, with smoothing
    /// and the point marker settings added on top, then per-point overrides, labels, format and
    /// error bars.
    /// </summary>
    SeriesCache CreateXYLineSeriesCache(short iSpreadVersion, bool iBackward, XYLineSeries aXYLineSeries)
    {
        SeriesCache aSeriesCache = null;
        if (aXYLineSeries != null)
        {
            aSeriesCache = new SeriesCache();
            aSeriesCache.SeriesType = SeriesType.Line;
            aSeriesCache.SeriesIndex = seriesIndex;

            PopulateXYLineSeriesData(iSpreadVersion, iBackward, aXYLineSeries, aSeriesCache);

            aSeriesCache.VaryColors = aXYLineSeries.VaryColors;

            aSeriesCache.GapDepth = aXYLineSeries.GapDepth;

            // The pattern comes from BuildPattern rather than the SeriesCache default; the
            // following lines write into it, so this must come first.
            aSeriesCache.SeriesPattern = BuildPattern(aXYLineSeries.LineBorder, aXYLineSeries.LineFill);
            aSeriesCache.SeriesPattern.SmoothLine = aXYLineSeries.SmoothedLine;
            aSeriesCache.SeriesPattern.MarkerBorder = ConvertBorderLine(aXYLineSeries.PointBorder);
            aSeriesCache.SeriesPattern.MarkerFill = ConvertFill(aXYLineSeries.PointFill);

            int aMarkSize;
            aSeriesCache.SeriesPattern.LineMarker = GetMarkerType(aXYLineSeries.PointMarker, out aMarkSize);
            aSeriesCache.SeriesPattern.MarkSize = aMarkSize;

            Dictionary<int, Pattern> theDataPointPattern = BuildXYLineDataPointPatterns(aXYLineSeries, aSeriesCache.SeriesPattern);
            if (theDataPointPattern != null && theDataPointPattern.Count > 0)
            {
                aSeriesCache.DataPointPattern = theDataPointPattern;
            }

            if (aXYLineSeries.LabelVisible)
            {
                aSeriesCache.ShowValuesOnLabels = aXYLineSeries.LabelContainsYValue;
                aSeriesCache.ShowSeriesNameOnLabels = aXYLineSeries.LabelContainsSeriesName;
                aSeriesCache.ShowCatogryNameOnLabels = aXYLineSeries.LabelContainsXValue;

                aSeriesCache.LabelSeparator = aXYLineSeries.LabelSeparator;
            }
            aSeriesCache.LabelTextDirection = ToVerticalTextType(aXYLineSeries.LabelTextDirection);
            aSeriesCache.LabelTextRotationAngle = aXYLineSeries.LabelRotationAngle;
            SetLabelFormat(aXYLineSeries.LabelFormatter, aXYLineSeries.LabelNumberFormat, aXYLineSeries.LabelNegativeRed, aSeriesCache);
            aSeriesCache.ErrorBars = CreateErrorBars(aXYLineSeries);
        }
        return aSeriesCache;
    }

    void PopulateXYLineSeriesData(short iSpreadVersion, bool iBackward, XYLineSeries aXYLineSeries, SeriesCache aSeriesCache)
    {
        if (aSeriesCache != null && aXYLineSeries != null)
        {
            aSeriesCache.SeriesName = aXYLineSeries.SeriesName;
            SetSeriesNameSource(iSpreadVersion, iBackward, aXYLineSeries.SeriesNameDataSource, aSeriesCache);
            SetCategoryValues(iSpreadVersion, iBackward, aXYLineSeries.XValues, aSeriesCache);
            SetValues(iSpreadVersion, iBackward, 0, aXYLineSeries.YValues, aSeriesCache);
        }
    }

    /// <summary>
    /// Like the scatter builder but each point can override both the line segment (Border, Fill)
    /// and its marker (MarkerBorder, MarkerFill, LineMarker); null when hidden or when all five
    /// per-point collections are empty.
    /// </summary>
    Dictionary<int, Pattern> BuildXYLineDataPointPatterns(XYLineSeries aXYLineSeries, Pattern seriesPattern)
    {
        Dictionary<int, Pattern> dataPointPattern = null;
        if (aXYLineSeries != null && aXYLineSeries.Visible && HasLineFormatting(aXYLineSeries))
        {
            dataPointPattern = new Dictionary<int, Pattern>();
            for (int i = 0; i < aXYLineSeries.Count; i++)
            {
                Pattern thePattern = seriesPattern != null ? seriesPattern.Clone() : new Pattern();
                BorderLine aBorderLine = GetLineBorder(aXYLineSeries, i);
                FillInfo aFillInfo = GetLineFill(aXYLineSeries, i);
                BorderLine aMarkerBorder = GetLinePointBorder(aXYLineSeries, i);
                FillInfo aMarkerFill = GetLinePointFill(aXYLineSeries, i);
                BuiltinMarker marker = GetLinePointMarker(aXYLineSeries, i);

                // LineBorders and LineFills feed the segment style, while the Point collections
                // below feed the marker; a missing entry keeps the cloned series value.
                if (aBorderLine != null)
                {
                    thePattern.Border = aBorderLine;
                }

                if (aFillInfo != null)
                {
                    thePattern.Fill = aFillInfo;
                }

                if (aMarkerBorder != null)
                {
                    thePattern.MarkerBorder = aMarkerBorder;
                }

                if (aMarkerFill != null)
                {
                    thePattern.MarkerFill = aMarkerFill;
                }

                if (marker != null)
                {
                    int aSize;
                    thePattern.LineMarker = GetMarkerType(marker, out aSize);
                    thePattern.MarkSize = aSize;
                }

                dataPointPattern.Add(i, thePattern);
            }
        }
        return dataPointPattern;
    }

    /// <summary>
    /// True if any of the five per-point collections is non-empty, which is what makes the line
    /// builder produce a dictionary.
    /// </summary>
    bool HasLineFormatting(XYLineSeries aXYLineSeries)
    {
        if (aXYLineSeries.LineBorders.Count > 0 ||
            aXYLineSeries.LineFills.Count > 0 ||
            aXYLineSeries.PointBorders.Count > 0 ||
            aXYLineSeries.PointFills.Count > 0 ||
            aXYLineSeries.PointMarkers.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Per-point getters for line series all follow one rule: an index past the end of the list
    /// yields null, meaning no override for that point.
    /// </summary>
    BorderLine GetLineBorder(XYLineSeries aXYLineSeries, int index)
    {
        BorderLine aLine = null;
        if (index < aXYLineSeries.LineBorders.Count)
        {
            aLine = ConvertBorderLine(aXYLineSeries.LineBorders[index]);
        }
        return aLine;
    }

    FillInfo GetLineFill(XYLineSeries aXYLineSeries, int index)
    {
        FillInfo aFill = null;
        if (index < aXYLineSeries.LineFills.Count)
        {
            aFill = ConvertFill(aXYLineSeries.LineFills[index]);
        }
        return aFill;
    }

    BorderLine GetLinePointBorder(XYLineSeries aXYLineSeries, int index)
    {
        BorderLine aLine = null;
        if (index < aXYLineSeries.PointBorders.Count)
        {
            aLine = ConvertBorderLine(aXYLineSeries.PointBorders[index]);
        }
        return aLine;
    }

    FillInfo GetLinePointFill(XYLineSeries aXYLineSeries, int index)
    {
        FillInfo aFill = null;
        if (index < aXYLineSeries.PointFills.Count)
        {
            aFill = ConvertFill(aXYLineSeries.PointFills[index]);
        }
        return aFill;
    }

    BuiltinMarker GetLinePointMarker(XYLineSeries aXYLineSeries, int index)
    {
        BuiltinMarker aBuiltInMarker = null;
        if (index < aXYLineSeries.PointMarkers.Count)
        {
            if (aXYLineSeries.PointMarkers[index] != null && aXYLineSeries.PointMarkers[index] is BuiltinMarker)
            {
                aBuiltInMarker = aXYLineSeries.PointMarkers[index] as BuiltinMarker;
            }
        }
        return aBuiltInMarker;
    }

    /// <summary>
    /// Bubble series are kept only when both axis ids are known; routing depends on the primary Y
    /// axis alone, so unlike point and line series the Window/Tile layout does not move them to the
    /// first list.
    /// </summary>
    private void ConvertXYBubbleSeries(short iSpreadVersion, bool iBackward, XYBubbleSeries aXYBubbleSeries, List<SeriesCache> aLineBarSeriesC, List<SeriesCache> aLineOtherSerC)
    {
        if (aXYBubbleSeries != null)
        {
            SeriesCache retValue = CreateXYBubbleSeriesCache(iSpreadVersion, iBackward, aXYBubbleSeries);
            if (retValue != null && yAxisIds.Count > 0 && yAxisIds.Contains(aXYBubbleSeries.YAxisId) && categoryIndexes.Count > 0 && categoryIndexes.Contains(aXYBubbleSeries.XAxisId))
            {
                if (aXYBubbleSeries.YAxisId == primaryYAxisId)
                {
                    aLineBarSeriesC.Add(retValue);
                }
                else
                {
                    aLineOtherSerC.Add(retValue);
                }
                seriesIndex++;
            }
        }
    }

    /// <summary>
    /// Builds a bubble SeriesCache: data including sizes, a pattern from the positive border and
    /// fill, bubble sizing settings, per-point overrides, labels that can show the size value,
    /// format and error bars.
    /// </summary>
    SeriesCache CreateXYBubbleSeriesCache(short iSpreadVersion, bool iBackward, XYBubbleSeries aXYBubbleSeries)
    {
        SeriesCache aSeriesCache = null;
        if (aXYBubbleSeries != null)
        {
            aSeriesCache = new SeriesCache();
            aSeriesCache.SeriesType = SeriesType.Bubble;
            aSeriesCache.SeriesIndex = seriesIndex;

            PopulateXYBubbleSeriesData(
                iSpreadVersion,
                iBackward,
                aXYBubbleSeries,
                aSeriesCache);

            aSeriesCache.VaryColors = aXYBubbleSeries.VaryColors;

            aSeriesCache.GapDepth = aXYBubbleSeries.GapDepth;


            // With iBackward set, the pattern is built through BuildPatternWithDefaultBorder,
            // which also receives the flag; otherwise plain BuildPattern is used.
            if (iBackward)
            {
                aSeriesCache.SeriesPattern = BuildPatternWithDefaultBorder(iBackward, aXYBubbleSeries.PositiveBorder, aXYBubbleSeries.PositiveFill);
            }
            else
            {
                aSeriesCache.SeriesPattern = BuildPattern(aXYBubbleSeries.PositiveBorder, aXYBubbleSeries.PositiveFill);
            }
            aSeriesCache.SeriesPattern.BubbleSize = aXYBubbleSeries.BubbleSize;
            aSeriesCache.SeriesPattern.SizeRepresentArea = aXYBubbleSeries.SizeRepresentsArea;
            // NegativeVisible is stored as FInvertNeg on the series pattern; the per-point builder
            // later chooses between positive and negative borders by the sign of each size.
            aSeriesCache.SeriesPattern.FInvertNeg = aXYBubbleSeries.NegativeVisible;


            Dictionary<int, Pattern> theDataPointPattern = BuildXYBubbleDataPointPatterns(aXYBubbleSeries, aSeriesCache.SeriesPattern);
            if (theDataPointPattern != null && theDataPointPattern.Count > 0)
            {
                aSeriesCache.DataPointPattern = theDataPointPattern;
            }

            if (aXYBubbleSeries.LabelVisible)
            {
                aSeriesCache.ShowValuesOnLabels = aXYBubbleSeries.LabelContainsYValue;
                aSeriesCache.ShowSeriesNameOnLabels = aXYBubbleSeries.LabelContainsSeriesName;
                aSeriesCache.ShowCatogryNameOnLabels = aXYBubbleSeries.LabelContainsXValue;
                aSeriesCache.ShowBubbleSize = aXYBubbleSeries.LabelContainsSizeValue;

                aSeriesCache.LabelSeparator = aXYBubbleSeries.LabelSeparator;
            }
            aSeriesCache.LabelTextDirection = ToVerticalTextType(aXYBubbleSeries.LabelTextDirection);
            // Rotation is kept only when the converted direction has value 0; any other direction
            // forces angle 0.
            aSeriesCache.LabelTextRotationAngle = (int)aSeriesCache.LabelTextDirection == 0 ? aXYBubbleSeries.LabelRotationAngle : 0;
            SetLabelFormat(aXYBubbleSeries.LabelFormatter, aXYBubbleSeries.LabelNumberFormat, aXYBubbleSeries.LabelNegativeRed, aSeriesCache);
            aSeriesCache.ErrorBars = CreateErrorBars(aXYBubbleSeries);
        }
        return aSeriesCache;
    }

    /// <summary>
    /// Sizes are read into slot 1 by ReadBubbleSeries, after Y values in slot 0; the order of slots
    /// must match what SetValues uses.
    /// </summary>
    void PopulateXYBubbleSeriesData(short iSpreadVersion, bool iBackward, XYBubbleSeries aXYBubbleSeries, SeriesCache aSeriesCache)
    {
        if (aSeriesCache != null && aXYBubbleSeries != null)
        {
            aSeriesCache.SeriesName = aXYBubbleSeries.SeriesName;
            SetSeriesNameSource(iSpreadVersion, iBackward, aXYBubbleSeries.SeriesNameDataSource, aSeriesCache);
            SetCategoryValues(iSpreadVersion, iBackward, aXYBubbleSeries.XValues, aSeriesCache);
            SetValues(iSpreadVersion, iBackward, 0, aXYBubbleSeries.YValues, aSeriesCache);
            ReadBubbleSeries(iSpreadVersion, iBackward, 1, aXYBubbleSeries.SizeValues, aSeriesCache);
        }
    }

    /// <summary>
    /// One pattern per bubble, cloned from the series pattern; null when the series is hidden or
    /// has no positive borders, positive fills or negative borders.
    /// </summary>
    Dictionary<int, Pattern> BuildXYBubbleDataPointPatterns(XYBubbleSeries aXYBubbleSeries, Pattern seriesPattern)
    {
        Dictionary<int, Pattern> dataPointPattern = null;
        if (aXYBubbleSeries != null && aXYBubbleSeries.Visible && HasBubbleFormatting(aXYBubbleSeries))
        {
            dataPointPattern = new Dictionary<int, Pattern>();
            for (int i = 0; i < aXYBubbleSeries.Count; i++)
            {
                Pattern thePattern = seriesPattern != null ? seriesPattern.Clone() : new Pattern();
                BorderLine aBorderLine = null;
                bool aPositive;

                // Example: sizes {4, -2, 0} select the positive border for bubbles 0 and 2 and the
                // negative border for bubble 1.
                aPositive = IsSizeValuePositive(i, aXYBubbleSeries.SizeValues);

                if (aPositive)
                {
                    aBorderLine = GetPositiveBubbleBorder(aXYBubbleSeries, i);
                }
                else
                {
                    aBorderLine = GetNegativeBubbleBorder(aXYBubbleSeries, i);
                }

                // Fill always comes from PositiveFills, whichever border list the sign selected.
                FillInfo aFillInfo = GetPositiveBubbleFill(aXYBubbleSeries, i);

                if (aBorderLine != null)
                {
                    thePattern.Border = aBorderLine;
                }

                if (aFillInfo != null)
                {
                    thePattern.Fill = aFillInfo;
                }

                dataPointPattern.Add(i, thePattern);
            }

        }
        return dataPointPattern;
    }

    /// <summary>
    /// Only PositiveBorders, PositiveFills and NegativeBorders are consulted when deciding whether
    /// to build per-point patterns.
    /// </summary>
    bool HasBubbleFormatting(XYBubbleSeries aXYBubbleSeries)
    {
        if (aXYBubbleSeries.PositiveBorders.Count > 0 ||
            aXYBubbleSeries.PositiveFills.Count > 0 ||
            aXYBubbleSeries.NegativeBorders.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decides whether the size at index counts as positive; a null collection or an index past its
    /// end counts as positive, as does zero.
    /// </summary>
    bool IsSizeValuePositive(int index, DoubleCollection aDoubleCollection)
    {
        bool positive = true;
        if (aDoubleCollection != null && index < aDoubleCollection.Count)
        {
            double aDobule = aDoubleCollection[index];
            // When the sizes are bound to a sheet data field, the raw cell value is checked too.
            FarPoint.Win.Spread.Chart.SeriesDataField aDataField = aDoubleCollection.DataSource as FarPoint.Win.Spread.Chart.SeriesDataField;
            if (aDataField != null)
            {
                // A cell whose text does not parse as a double makes the bubble count as not
                // positive, so it takes the negative border.
                if (!double.TryParse(aDataField.GetValue(index).ToString(), out aDobule))
                {
                    return false;
                }
                // The parsed number is discarded and the collection value is read again, so the
                // sign test below always uses the collection's own value.
                aDobule = aDoubleCollection[index];
            }

            // Only strictly negative sizes fail; 0 stays positive.
            if (aDobule < 0)
            {
                positive = false;
            }
        }
        return positive;
    }

    /// <summary>
    /// Bubble border and fill getters return null past the end of their list, leaving the cloned
    /// series value for that bubble.
    /// </summary>
    BorderLine GetPositiveBubbleBorder(XYBubbleSeries aXYBubbleSeries, int index)
    {
        BorderLine aLine = null;
        if (index < aXYBubbleSeries.PositiveBorders.Count)
        {
            aLine = ConvertBorderLine(aXYBubbleSeries.PositiveBorders[index]);
        }
        return aLine;
    }

    BorderLine GetNegativeBubbleBorder(XYBubbleSeries aXYBubbleSeries, int index)
    {
        BorderLine aLine = null;
        if (index < aXYBubbleSeries.NegativeBorders.Count)
        {
            aLine = ConvertBorderLine(aXYBubbleSeries.NegativeBorders[index]);
        }
        return aLine;
    }

    FillInfo GetPositiveBubbleFill(XYBubbleSeries aXYBubbleSeries, int index)
    {
        FillInfo aFill = null;
        if (index < aXYBubbleSeries.PositiveFills.Count)
        {
            aFill = ConvertFill(aXYBubbleSeries.PositiveFills[index]);
        }
        return aFill;
    }

    /// <summary>
    /// XYZ counterpart of ConvertXYPlotArea: only XYZPointSeries and XYZLineSeries are accepted,
    /// any other surviving XYZSeries makes the result false, and accepted series are still added to
    /// the two lists.
    /// </summary>
    bool ConvertXYZPlotArea(short iSpreadVersion, bool iBackward, XYZPlotArea aXYZPlotArea, List<SeriesCache> aLineBarSeriesC, List<SeriesCache> aLineOtherSerC)
    {
        bool retValue = false;
        if (aXYZPlotArea != null && aXYZPlotArea.Series != null)
        {
            retValue = true;

            // Hook up the axes to serieses, for chart.
            UpdateAxisIds(aXYZPlotArea.YAxes, aXYZPlotArea.Series);
            CollectValueAxisIds(aXYZPlotArea.XAxes);

            foreach (XYZSeries aSeries in aXYZPlotArea.Series)
            {
                if (aSeries != null)
                {
                    if (aSeries is ICompositeSeries || HasSeriesData(aSeries))
                    {
                        if (!(aSeries is ICompositeSeries) || (aSeries.Visible && ((aSeries as ICompositeSeries).Series.Count != 0)))
                        {
                            // Both branches need their kind already registered in seriesTypes;
                            // nothing here adds to it.
                            if (aSeries is XYZPointSeries && seriesTypes.Contains(SeriesType.Scatter))
                            {
                                XYZPointSeries aXYZPointSeries = aSeries as XYZPointSeries;
                                ConvertXYZPointSeries(iSpreadVersion, iBackward, aXYZPointSeries, aLineBarSeriesC, aLineOtherSerC);
                            }
                            else if (aSeries is XYZLineSeries && seriesTypes.Contains(SeriesType.Line))
                            {
                                XYZLineSeries aXYZLineSeries = aSeries as XYZLineSeries;
                                AddXyzLineSeries(iSpreadVersion, iBackward, aXYZLineSeries, aLineBarSeriesC, aLineOtherSerC);
                            }
                            else
                            {
                                retValue = false;// Return false!! if any series can not read.
                            }
                        }
                    }
                }
            }
        }

        return retValue;
    }

    /// <summary>
    /// Same rule as ShouldUseSecondaryAxis: true only when the layout list contains Window or Tile.
    /// </summary>
    bool HasSecondaryAxisForXyz()
    {
        if (plotAreaTypes == null || plotAreaTypes.Count == 0)
        {
            return false;
        }

        if (plotAreaTypes.Contains(PlotAreaType.Window) || plotAreaTypes.Contains(PlotAreaType.Tile))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same acceptance test, routing and seriesIndex rule as the XY scatter converter, using
    /// HasSecondaryAxisForXyz for the layout override.
    /// </summary>
    private void ConvertXYZPointSeries(short iSpreadVersion, bool iBackward, XYZPointSeries aXYZPointSeries, List<SeriesCache> aLineBarSeriesC, List<SeriesCache> aLineOtherSerC)
    {
        if (aXYZPointSeries != null)
        {            
            SeriesCache retValue = CreateXYZPointSeriesCache(iSpreadVersion, iBackward, aXYZPointSeries);
            if (retValue != null && yAxisIds.Count > 0 && yAxisIds.Contains(aXYZPointSeries.YAxisId) && categoryIndexes.Count > 0 && categoryIndexes.Contains(aXYZPointSeries.XAxisId))
            {
                if (aXYZPointSeries.YAxisId == primaryYAxisId || HasSecondaryAxisForXyz())
                {
                    aLineBarSeriesC.Add(retValue);
                }
                else
                {
                    aLineOtherSerC.Add(retValue);
                }
                seriesIndex++;
            }
        }
    }

    /// <summary>
    /// Builds a scatter SeriesCache for an XYZ point series the same way as the XY version, except
    /// that GapDepth and ErrorBars are not set here and keep their SeriesCache defaults.
    /// </summary>
    SeriesCache CreateXYZPointSeriesCache(short iSpreadVersion, bool iBackward, XYZPointSeries aXYZPointSeries)
    {
        SeriesCache aSeriesCache = null;
        if (aXYZPointSeries != null)
        {
            aSeriesCache = new SeriesCache();
            aSeriesCache.SeriesType = SeriesType.Scatter;
            aSeriesCache.SeriesIndex = seriesIndex;

            PopulateXYZPointSeriesData(iSpreadVersion, iBackward, aXYZPointSeries, aSeriesCache);

            aSeriesCache.VaryColors = aXYZPointSeries.VaryColors;

            aSeriesCache.SeriesPattern.Border = new BorderLine();
            aSeriesCache.SeriesPattern.Border.Style = LineStyle.None;
            aSeriesCache.SeriesPattern.MarkerBorder = ConvertBorderLine(aXYZPointSeries.PointBorder);
            aSeriesCache.SeriesPattern.MarkerFill = ConvertFill(aXYZPointSeries.PointFill);

            int aMarkSize;
            aSeriesCache.SeriesPattern.LineMarker = GetMarkerType(aXYZPointSeries.PointMarker, out aMarkSize);
            aSeriesCache.SeriesPattern.MarkSize = aMarkSize;

            Dictionary<int, Pattern> theDataPointPattern = BuildXYZPointDataPointPatterns(aXYZPointSeries, aSeriesCache.SeriesPattern);
            if (theDataPointPattern != null && theDataPointPattern.Count > 0)
            {
                aSeriesCache.DataPointPattern = theDataPointPattern;
            }

            if (aXYZPointSeries.LabelVisible)
            {
                aSeriesCache.ShowValuesOnLabels = aXYZPointSeries.LabelContainsYValue;
                aSeriesCache.ShowSeriesNameOnLabels = aXYZPointSeries.LabelContainsSeriesName;
                aSeriesCache.ShowCatogryNameOnLabels = aXYZPointSeries.LabelContainsXValue;

                aSeriesCache.LabelSeparator = aXYZPointSeries.LabelSeparator;
            }
            aSeriesCache.LabelTextDirection = ToVerticalTextType(aXYZPointSeries.LabelTextDirection);
            aSeriesCache.LabelTextRotationAngle = aXYZPointSeries.LabelRotationAngle;
            SetLabelFormat(aXYZPointSeries.LabelFormatter, aXYZPointSeries.LabelNumberFormat, aXYZPointSeries.LabelNegativeRed, aSeriesCache);
        }
        return aSeriesCache;
    }

    void PopulateXYZPointSeriesData(short iSpreadVersion, bool iBackward, XYZPointSeries aXYZPointSeries, SeriesCache aSeriesCache)
    {
        if (aSeriesCache != null && aXYZPointSeries != null)
        {
            aSeriesCache.SeriesName = aXYZPointSeries.SeriesName;
            SetSeriesNameSource(iSpreadVersion, iBackward, aXYZPointSeries.SeriesNameDataSource, aSeriesCache);
            SetCategoryValues(iSpreadVersion, iBackward, aXYZPointSeries.XValues, aSeriesCache);
            SetValues(iSpreadVersion, iBackward, 0, aXYZPointSeries.YValues, aSeriesCache);
        }
    }

    /// <summary>
    /// Returns null when hidden or without per-point borders, fills or markers; otherwise each
    /// point 0 to Count-1 gets a clone of the series pattern with its marker border, fill and type
    /// overridden where an entry exists.
    /// </summary>
    Dictionary<int, Pattern> BuildXYZPointDataPointPatterns(XYZPointSeries aXYZPointSeries, Pattern seriesPattern)
    {
        Dictionary<int, Pattern> dataPointPattern = null;
        if (aXYZPointSeries != null && aXYZPointSeries.Visible && HasXYZPointFormatting(aXYZPointSeries))
        {
            dataPointPattern = new Dictionary<int, Pattern>();
            for (int i = 0; i < aXYZPointSeries.Count; i++)
            {
                Pattern thePattern = seriesPattern != null ? seriesPattern.Clone() : new Pattern();
                BorderLine aBorderLine = GetXYZPointBorder(aXYZPointSeries, i);
                FillInfo aFillInfo = GetXYZPointFill(aXYZPointSeries, i);
                BuiltinMarker marker = GetXYZPointMarker(aXYZPointSeries, i);

                if (aBorderLine != null)
                {
                    thePattern.MarkerBorder = aBorderLine;
                }

                if (aFillInfo != null)
                {
                    thePattern.MarkerFill = aFillInfo;
                }

                if (marker != null)
                {
                    int aSize;
                    thePattern.LineMarker = GetMarkerType(marker, out aSize);
                    thePattern.MarkSize = aSize;
                }

                dataPointPattern.Add(i, thePattern);
            }
        }
        return dataPointPattern;
    }

    /// <summary>
    /// True if any of the XYZ series' per-point border, fill or marker lists has an entry.
    /// </summary>
    bool HasXYZPointFormatting(XYZPointSeries aXYZPointSeries)
    {
        if (aXYZPointSeries.PointBorders.Count > 0 ||
            aXYZPointSeries.PointFills.Count > 0 ||
            aXYZPointSeries.PointMarkers.Count > 0)
        {
            return true;
        }
        return false;
    }

    BorderLine GetXYZPointBorder(XYZPointSeries aXYZPointSeries, int index)
    {
        BorderLine aLine = null;
        if (index < aXYZPointSeries.PointBorders.Count)
        {
            aLine = ConvertBorderLine(aXYZPointSeries.PointBorders[index]);
        }
        return aLine;
    }

    FillInfo GetXYZPointFill(XYZPointSeries aXYZPointSeries, int index)
    {
        FillInfo aFill = null;
        if (index < aXYZPointSeries.PointFills.Count)
        {
            aFill = ConvertFill(aXYZPointSeries.PointFills[index]);
        }
        return aFill;
    }

    /// <summary>
    /// Returns a BuiltinMarker only; null, other marker kinds or an index past the list end give
    /// null, so the point keeps the series marker.
    /// </summary>
    BuiltinMarker GetXYZPointMarker(XYZPointSeries aXYZPointSeries, int index)
    {
        BuiltinMarker aBuiltInMarker = null;
        if (index < aXYZPointSeries.PointMarkers.Count)
        {
            if (aXYZPointSeries.PointMarkers[index] != null && aXYZPointSeries.PointMarkers[index] is BuiltinMarker)
            {
                aBuiltInMarker = aXYZPointSeries.PointMarkers[index] as BuiltinMarker;
            }
        }
        return aBuiltInMarker;
    }
}
