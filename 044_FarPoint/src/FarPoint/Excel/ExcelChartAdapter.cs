/*
 * Converts radar point, radar line and radar area series from the chart model into SeriesCache
 * entries, and turns their data-source formulas into cached name, category and value data. Each
 * Add method builds a cache through its Build method, then files it in the primary or secondary
 * list by Y axis. Only after that does it advance the shared seriesIndex counter, so every cache
 * takes the index current at build time. The Build methods share one pipeline: resolve each
 * formula with ResolveFormulaText, turn it into a defined name when asked, read it, then copy the
 * cached values. Generated defined names live in customNameTable and avoid names recorded in
 * customNameSet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FarPoint.Win;
using SpParser = FarPoint.Win.Spread.Model.Parser;
using FarPoint.Win.Chart;
using FarPoint.Win.Spread.Chart;

namespace FarPoint.Excel
{
    internal partial class ExcelChartAdapter : JalneFenChartReader2, JalneFenChartReader, JalneFenChartWriter2, JalneFenChartWriter, JalneFenChartWriter6, JalneFenChartWriter5, JalneFenChartWriter4, JalneFenChartReader4, JalneFenChartReader3, JalneFenChartReader7, JalneFenChartReader8, JalneFenChartReader9, JalneFenChartReader6, JalneFenChartWriter7, JalneFenChartReaderSetting, JalneFenChartWriterSupportCustomNames, JalneFenChartDesingTime
    {
        #region Radar point chart

        /// <summary>
        /// Returns null for a null series. Otherwise it fills the cache with data, series-level
        /// marker styling, optional per-point overrides and label settings. It reads seriesIndex
        /// but does not advance it.
        /// </summary>
        private SeriesCache BuildRadarPointSeriesCache(short chartGroupIndex, bool excludeRevision, FarPoint.Win.Chart.RadarPointSeries inSeries)
        {
            SeriesCache newSerie = null;

            if (inSeries != null)
            {
                newSerie = new SeriesCache();
                newSerie.SeriesType = SeriesType.RadarPoint;

                // The index is taken before any caller increments seriesIndex, so it matches the
                // position the cache will have once added.
                newSerie.SeriesIndex = seriesIndex;
                newSerie.GapDepth = inSeries.GapDepth;
                newSerie.VaryColors = inSeries.VaryColors;
                // Data is filled first so the series name, categories and values are in place
                // before styling is applied.
                this.SetPointSeriesValues(chartGroupIndex, excludeRevision, newSerie, inSeries);

                // A point series draws markers only, so the connecting line is given an explicit
                // Line_None border instead of a converted one.
                newSerie.SeriesPattern.Border = new BorderLine();
                newSerie.SeriesPattern.Border.Style = FarPoint.Excel.LineStyle.Line_None;
                // The series-wide marker border and fill set the defaults that every per-point
                // pattern starts from.
                newSerie.SeriesPattern.MarkerBorder = this.ConvertBorderLine(inSeries.PointBorder);
                newSerie.SeriesPattern.MarkerFill = this.ConvertFill(inSeries.PointFill);
                int size;
                // GetMarkerType returns the marker type and reports its size through the out
                // parameter, so both come from the same PointMarker.
                newSerie.SeriesPattern.LineMarker = this.GetMarkerType(inSeries.PointMarker, out size);
                newSerie.SeriesPattern.MarkSize = size;

                // The series pattern is passed in so that per-point patterns start as clones of it
                // and override only what the point lists supply.
                Dictionary<int, Pattern> patternDictionary = this.BuildPointDataPatterns(inSeries, newSerie.SeriesPattern);

                // A null result (hidden series or no per-point lists) and an empty one (a series
                // with zero points) both leave DataPointPattern unset.
                if (patternDictionary != null && patternDictionary.Count > 0)
                {
                    newSerie.DataPointPattern = patternDictionary;
                }

                // The label content flags and separator are copied only for visible labels, so a
                // hidden-label series keeps the cache defaults. Direction, rotation and number
                // format below are copied either way.
                if (inSeries.LabelVisible)
                {
                    newSerie.ShowValuesOnLabels = inSeries.LabelContainsValue;
                    newSerie.ShowSeriesNameOnLabels = inSeries.LabelContainsSeriesName;
                    newSerie.ShowCatogryNameOnLabels = inSeries.LabelContainsCategoryName;
                    newSerie.LabelSeparator = inSeries.LabelSeparator;
                }

                // Same label steps as the line and area builders.
                newSerie.LabelTextDirection = ToVerticalTextType(inSeries.LabelTextDirection);
                newSerie.LabelTextRotationAngle = inSeries.LabelRotationAngle;


                // label format
                this.SetLabelFormat(inSeries.LabelFormatter, inSeries.LabelNumberFormat, inSeries.LabelNegativeRed, newSerie);
            }

            return newSerie;
        }

        /// <summary>
        /// Fills the name and categories, then the values from data slot 0, since a radar series
        /// carries a single value collection.
        /// </summary>
        private void SetPointSeriesValues(short chartGroupIndex, bool excludeRevision, SeriesCache serieCache, FarPoint.Win.Chart.RadarPointSeries inSeries)
        {
            if (serieCache != null && inSeries != null)
            {
                SetSeriesNameAndCategories(chartGroupIndex, excludeRevision, serieCache, inSeries);

                // values
                SetValues(chartGroupIndex, excludeRevision, 0, inSeries.Values, serieCache);
            }
        }

        /// <summary>
        /// Builds one pattern per point, keyed by point index, or returns null when the series is
        /// hidden or has no per-point border, fill or marker lists.
        /// </summary>
        private Dictionary<int, Pattern> BuildPointDataPatterns(FarPoint.Win.Chart.RadarPointSeries inSeries, Pattern seriesPattern)
        {
            Dictionary<int, Pattern> patternDictionary = null;

            // The Visible test sits here rather than in the caller, so a hidden series keeps only
            // its series-level pattern.
            if (inSeries != null && inSeries.Visible && this.HasPointFormatting(inSeries))
            {
                patternDictionary = new Dictionary<int, Pattern>();

                // Entries are made for every point 0..Count-1, not just those with overrides. With
                // Count 5 and two PointFills, points 0 and 1 get their own fill, points 2 to 4
                // keep the series fill, and all 5 keys are present.
                for (int pointIndex = 0; pointIndex < inSeries.Count; pointIndex++)
                {
                    // Cloning keeps each point's changes off the shared series pattern. With no
                    // series pattern, a default Pattern is the base.
                    Pattern pattern = seriesPattern != null ? seriesPattern.Clone() : new Pattern();
                    BorderLine pointBorder = this.GetPointBorder(inSeries, pointIndex);
                    FillInfo pointFill = this.GetPointFill(inSeries, pointIndex);
                    // Each getter returns null past the end of its list, which leaves the cloned
                    // series value in place for that property.
                    BuiltinMarker pointMarker = this.GetPointMarker(inSeries, pointIndex);

                    if (pointBorder != null)
                    {
                        pattern.MarkerBorder = pointBorder;
                    }

                    if (pointFill != null)
                    {
                        pattern.MarkerFill = pointFill;
                    }

                    if (pointMarker != null)
                    {
                        int size;
                        pattern.LineMarker = this.GetMarkerType(pointMarker, out size);
                        pattern.MarkSize = size;
                    }

                    // Keys run from zero in order, so Add never meets a duplicate key within one
                    // call.
                    patternDictionary.Add(pointIndex, pattern);
                }
            }

            return patternDictionary;
        }

        /// <summary>
        /// True when any of the three per-point lists has entries, even one far shorter than the
        /// point count.
        /// </summary>
        private bool HasPointFormatting(FarPoint.Win.Chart.RadarPointSeries inSeries)
        {
            if (inSeries.PointBorders.Count > 0 || inSeries.PointFills.Count > 0 || inSeries.PointMarkers.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the converted border for a point that has an entry in PointBorders, or null past
        /// the end of the list.
        /// </summary>
        private BorderLine GetPointBorder(FarPoint.Win.Chart.RadarPointSeries inSeries, int pointIndex)
        {
            BorderLine border = null;

            if (pointIndex < inSeries.PointBorders.Count)
            {
                border = this.ConvertBorderLine(inSeries.PointBorders[pointIndex]);
            }
            return border;
        }

        private FillInfo GetPointFill(FarPoint.Win.Chart.RadarPointSeries inSeries, int pointIndex)
        {
            FillInfo fill = null;

            if (pointIndex < inSeries.PointFills.Count)
            {
                fill = this.ConvertFill(inSeries.PointFills[pointIndex]);
            }

            return fill;
        }

        /// <summary>
        /// Only BuiltinMarker entries are used. Any other marker type, or an index past the list,
        /// gives null and the point keeps the series marker.
        /// </summary>
        private BuiltinMarker GetPointMarker(FarPoint.Win.Chart.RadarPointSeries inSeries, int pointIndex)
        {
            BuiltinMarker marker = null;
            // The type test guards the as-cast, so marker is never set to a null from a failed
            // cast.
            if (pointIndex < inSeries.PointMarkers.Count && inSeries.PointMarkers[pointIndex] is BuiltinMarker)
            {
                marker = inSeries.PointMarkers[pointIndex] as BuiltinMarker;
            }

            return marker;
        }

        #endregion

        #region Radar line chart

        /// <summary>
        /// Builds the cache and files it by axis. A series whose YAxisId is not among yAxisIds is
        /// dropped without consuming an index.
        /// </summary>
        private void AddRadarLineSeries(short chartGroupIndex, bool excludeRevision, FarPoint.Win.Chart.RadarLineSeries inSeries, List<SeriesCache> priSerieList, List<SeriesCache> secSerieList)
        {
            if (inSeries != null)
            {
                SeriesCache serieCache = this.BuildRadarLineSeriesCache(chartGroupIndex, excludeRevision, inSeries);

                if (serieCache != null)
                {
                    // An empty yAxisIds set drops every series, because Contains alone would
                    // already fail.
                    if (yAxisIds.Count > 0 && yAxisIds.Contains(inSeries.YAxisId))
                    {
                        // A radial plot area sends every accepted series to the primary list,
                        // whatever its axis. Otherwise only the primary axis id goes there and any
                        // other known axis goes to the secondary list.
                        if (inSeries.YAxisId == primaryYAxisId || IsRadialPlotArea())
                        {
                            priSerieList.Add(serieCache);
                        }
                        else
                        {
                            secSerieList.Add(serieCache);
                        }
                        // The increment happens only after a successful add, so seriesIndex stays
                        // equal to the number of accepted series. Build read the value before this
                        // line.
                        seriesIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the point builder, except the series pattern starts from the line border and
        /// fill, and markers are layered on top of it.
        /// </summary>
        private SeriesCache BuildRadarLineSeriesCache(short chartGroupIndex, bool excludeRevision, FarPoint.Win.Chart.RadarLineSeries inSeries)
        {
            SeriesCache newSerie = null;

            if (inSeries != null)
            {
                newSerie = new SeriesCache();
                newSerie.SeriesType = SeriesType.Radar;

                newSerie.SeriesIndex = seriesIndex;
                newSerie.VaryColors = inSeries.VaryColors;
                newSerie.GapDepth = inSeries.GapDepth;

                // Data is filled before styling, as in the point builder.
                this.SetLineSeriesValues(chartGroupIndex, excludeRevision, newSerie, inSeries);

                // BuildPattern creates the pattern, and the marker properties below are then set
                // on that new object.
                newSerie.SeriesPattern = this.BuildPattern(inSeries.LineBorder, inSeries.LineFill);
                // The marker border, fill and type sit in the same pattern as the line, so
                // per-point clones carry both.
                newSerie.SeriesPattern.MarkerBorder = this.ConvertBorderLine(inSeries.PointBorder);
                newSerie.SeriesPattern.MarkerFill = this.ConvertFill(inSeries.PointFill);
                int size;
                newSerie.SeriesPattern.LineMarker = this.GetMarkerType(inSeries.PointMarker, out size);
                newSerie.SeriesPattern.MarkSize = size;

                // Per-point patterns start from the complete series pattern, line and marker
                // settings included.
                Dictionary<int, Pattern> patternDictionary = this.BuildLineDataPatterns(inSeries, newSerie.SeriesPattern);

                if (patternDictionary != null && patternDictionary.Count > 0)
                {
                    newSerie.DataPointPattern = patternDictionary;
                }

                if (inSeries.LabelVisible)
                {
                    newSerie.ShowValuesOnLabels = inSeries.LabelContainsValue;
                    newSerie.ShowSeriesNameOnLabels = inSeries.LabelContainsSeriesName;
                    newSerie.ShowCatogryNameOnLabels = inSeries.LabelContainsCategoryName;
                    newSerie.LabelSeparator = inSeries.LabelSeparator;
                }

                newSerie.LabelTextDirection = ToVerticalTextType(inSeries.LabelTextDirection);
                newSerie.LabelTextRotationAngle = inSeries.LabelRotationAngle;


                // label format
                this.SetLabelFormat(inSeries.LabelFormatter, inSeries.LabelNumberFormat, inSeries.LabelNegativeRed, newSerie);
            }
            return newSerie;
        }

        private void SetLineSeriesValues(short chartGroupIndex, bool excludeRevision, SeriesCache serieCache, FarPoint.Win.Chart.RadarLineSeries inSeries)
        {
            if (serieCache != null && inSeries != null)
            {
                SetSeriesNameAndCategories(chartGroupIndex, excludeRevision, serieCache, inSeries);

                // values
                SetValues(chartGroupIndex, excludeRevision, 0, inSeries.Values, serieCache);
            }
        }

        /// <summary>
        /// Like the point version, but each point may override five things: line border, line fill,
        /// marker border, marker fill and marker type.
        /// </summary>
        private Dictionary<int, Pattern> BuildLineDataPatterns(FarPoint.Win.Chart.RadarLineSeries inSeries, Pattern seriesPattern)
        {
            Dictionary<int, Pattern> patternDictionary = null;

            // Returns null for a hidden series or when all five per-point lists are empty.
            if (inSeries != null && inSeries.Visible && this.HasLineFormatting(inSeries))
            {
                patternDictionary = new Dictionary<int, Pattern>();

                // Each of the five lists is checked against the point index on its own, so lists
                // of different lengths override different ranges of points.
                for (int pointIndex = 0; pointIndex < inSeries.Count; pointIndex++)
                {
                    // A clone per point keeps overrides from leaking into the series pattern or
                    // into other points.
                    Pattern pattern = seriesPattern != null ? seriesPattern.Clone() : new Pattern();

                    BorderLine lineBorder = this.GetLineBorder(inSeries, pointIndex);
                    FillInfo lineFill = this.GetLineFill(inSeries, pointIndex);
                    BorderLine pointBorder = this.GetLinePointBorder(inSeries, pointIndex);
                    FillInfo pointFill = this.GetLinePointFill(inSeries, pointIndex);
                    BuiltinMarker pointMarker = this.GetLinePointMarker(inSeries, pointIndex);

                    // Line overrides go to Border and Fill, while the point lists below go to the
                    // marker properties.
                    if (lineBorder != null)
                    {
                        pattern.Border = lineBorder;
                    }

                    if (lineFill != null)
                    {
                        pattern.Fill = lineFill;
                    }

                    if (pointBorder != null)
                    {
                        pattern.MarkerBorder = pointBorder;
                    }

                    if (pointFill != null)
                    {
                        pattern.MarkerFill = pointFill;
                    }

                    if (pointMarker != null)
                    {
                        int size;
                        pattern.LineMarker = this.GetMarkerType(pointMarker, out size);
                        pattern.MarkSize = size;
                    }

                    patternDictionary.Add(pointIndex, pattern);
                }
            }

            return patternDictionary;
        }

        /// <summary>
        /// True when any of the five per-point lists is non-empty.
        /// </summary>
        private bool HasLineFormatting(FarPoint.Win.Chart.RadarLineSeries inSeries)
        {
            if (inSeries.LineBorders.Count > 0 || inSeries.LineFills.Count > 0 || inSeries.PointBorders.Count > 0 || inSeries.PointFills.Count > 0 || inSeries.PointMarkers.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the converted line border for points covered by LineBorders, otherwise null.
        /// </summary>
        private BorderLine GetLineBorder(FarPoint.Win.Chart.RadarLineSeries inSeries, int pointIndex)
        {
            BorderLine border = null;

            if (pointIndex < inSeries.LineBorders.Count)
            {
                border = this.ConvertBorderLine(inSeries.LineBorders[pointIndex]);
            }

            return border;
        }

        private FillInfo GetLineFill(FarPoint.Win.Chart.RadarLineSeries inSeries, int pointIndex)
        {
            FillInfo fill = null;

            if (pointIndex < inSeries.LineFills.Count)
            {
                fill = this.ConvertFill(inSeries.LineFills[pointIndex]);
            }

            return fill;
        }

        /// <summary>
        /// Reads the same PointBorders list as the point-series getter, but for a RadarLineSeries.
        /// </summary>
        private BorderLine GetLinePointBorder(FarPoint.Win.Chart.RadarLineSeries inSeries, int pointIndex)
        {
            BorderLine border = null;

            if (pointIndex < inSeries.PointBorders.Count)
            {
                border = this.ConvertBorderLine(inSeries.PointBorders[pointIndex]);
            }

            return border;
        }

        private FillInfo GetLinePointFill(FarPoint.Win.Chart.RadarLineSeries inSeries, int pointIndex)
        {
            FillInfo fill = null;

            if (pointIndex < inSeries.PointFills.Count)
            {
                fill = this.ConvertFill(inSeries.PointFills[pointIndex]);
            }

            return fill;
        }

        /// <summary>
        /// As with the point series, marker types other than BuiltinMarker are ignored and give
        /// null.
        /// </summary>
        private BuiltinMarker GetLinePointMarker(FarPoint.Win.Chart.RadarLineSeries inSeries, int pointIndex)
        {
            BuiltinMarker marker = null;
            if (pointIndex < inSeries.PointMarkers.Count && inSeries.PointMarkers[pointIndex] is BuiltinMarker)
            {
                marker = inSeries.PointMarkers[pointIndex] as BuiltinMarker;
            }

            return marker;
        }

        #endregion

        #region Radar area chart

        /// <summary>
        /// Unlike the line version, this does not test inSeries for null first. A null series makes
        /// Build return null, so the YAxisId access below is never reached.
        /// </summary>
        private void AddRadarAreaSeries(short chartGroupIndex, bool excludeRevision, FarPoint.Win.Chart.RadarAreaSeries inSeries, List<SeriesCache> priSerieList, List<SeriesCache> secSerieList)
        {
            // A null cache skips the filing and leaves seriesIndex unchanged.
            SeriesCache serieCache = this.BuildRadarAreaSeriesCache(chartGroupIndex, excludeRevision, inSeries);

            if (serieCache != null)
            {
                // Same axis rules as radar line series: unknown axes are dropped, and a radial
                // plot area forces the primary list.
                if (yAxisIds.Count > 0 && yAxisIds.Contains(inSeries.YAxisId))
                {
                    if (inSeries.YAxisId == primaryYAxisId || IsRadialPlotArea())
                    {
                        priSerieList.Add(serieCache);
                    }
                    else
                    {
                        secSerieList.Add(serieCache);
                    }
                    // Advanced only for accepted series, so indexes of filed caches stay
                    // contiguous.
                    seriesIndex++;
                }
            }
        }

        /// <summary>
        /// Builds an area cache whose series pattern comes from the area border and fill. Per-point
        /// overrides touch only Border and Fill, since area series have no markers here.
        /// </summary>
        private SeriesCache BuildRadarAreaSeriesCache(short chartGroupIndex, bool excludeRevision, FarPoint.Win.Chart.RadarAreaSeries inSeries)
        {
            SeriesCache newSerie = null;

            if (inSeries != null)
            {
                newSerie = new SeriesCache();
                newSerie.SeriesType = SeriesType.RadarArea;

                newSerie.SeriesIndex = seriesIndex;
                newSerie.GapDepth = inSeries.GapDepth;
                this.SetAreaSeriesValues(chartGroupIndex, excludeRevision, newSerie, inSeries);
                // The excludeRevision flag picks the pattern builder. The same flag also makes
                // ResolveFormulaText pass formulas through unparsed.
                if (excludeRevision)
                {
                    // The flag is passed on to BuildPatternWithDefaultBorder, which uses it when
                    // building the border.
                    newSerie.SeriesPattern = this.BuildPatternWithDefaultBorder(excludeRevision, inSeries.AreaBorder, inSeries.AreaFill);
                }
                else
                {
                    newSerie.SeriesPattern = this.BuildPattern(inSeries.AreaBorder, inSeries.AreaFill);
                }

                // Per-point patterns start from whichever series pattern was chosen above.
                Dictionary<int, Pattern> patternDictionary = this.BuildAreaDataPatterns(inSeries, newSerie.SeriesPattern);
                if (patternDictionary != null && patternDictionary.Count > 0)
                {
                    newSerie.DataPointPattern = patternDictionary;
                }

                // As in the other builders, label content flags are copied only while labels are
                // visible.
                if (inSeries.LabelVisible)
                {
                    newSerie.ShowValuesOnLabels = inSeries.LabelContainsValue;
                    newSerie.ShowSeriesNameOnLabels = inSeries.LabelContainsSeriesName;
                    newSerie.ShowCatogryNameOnLabels = inSeries.LabelContainsCategoryName;
                    newSerie.LabelSeparator = inSeries.LabelSeparator;

                }

                newSerie.LabelTextDirection = ToVerticalTextType(inSeries.LabelTextDirection);
                newSerie.LabelTextRotationAngle = inSeries.LabelRotationAngle;

                // label format
                this.SetLabelFormat(inSeries.LabelFormatter, inSeries.LabelNumberFormat, inSeries.LabelNegativeRed, newSerie);
            }
            return newSerie;
        }

        /// <summary>
        /// Same data filling as the other series kinds: name and categories first, then value slot
        /// 0.
        /// </summary>
        private void SetAreaSeriesValues(short chartGroupIndex, bool excludeRevision, SeriesCache serieCache, FarPoint.Win.Chart.RadarAreaSeries inSeries)
        {
            if (serieCache != null && inSeries != null)
            {
                SetSeriesNameAndCategories(chartGroupIndex, excludeRevision, serieCache, inSeries);

                // values
                SetValues(chartGroupIndex, excludeRevision, 0, inSeries.Values, serieCache);
            }
        }

        /// <summary>
        /// One pattern per point, with AreaBorders and AreaFills overriding the cloned series
        /// Border and Fill by index. Returns null for a hidden series or when both lists are empty.
        /// </summary>
        private Dictionary<int, Pattern> BuildAreaDataPatterns(FarPoint.Win.Chart.RadarAreaSeries inSeries, Pattern seriesPattern)
        {
            Dictionary<int, Pattern> patternDictionary = null;

            // The formatting check means a series with only series-level styling produces no
            // per-point dictionary at all.
            if (inSeries != null && inSeries.Visible && this.HasAreaFormatting(inSeries))
            {
                patternDictionary = new Dictionary<int, Pattern>();

                for (int pointIndex = 0; pointIndex < inSeries.Count; pointIndex++)
                {
                    // Each point gets its own clone of the area pattern before any override is
                    // applied.
                    Pattern pattern = seriesPattern != null ? seriesPattern.Clone() : new Pattern();
                    BorderLine pointBorder = this.GetAreaBorder(inSeries, pointIndex);
                    FillInfo pointFill = this.GetAreaFill(inSeries, pointIndex);

                    // Area overrides set Border and Fill directly, the same properties the
                    // series-level pattern sets.
                    if (pointBorder != null)
                    {
                        pattern.Border = pointBorder;
                    }

                    if (pointFill != null)
                    {
                        pattern.Fill = pointFill;
                    }

                    patternDictionary.Add(pointIndex, pattern);
                }
            }

            return patternDictionary;
        }

        /// <summary>
        /// True when either per-area list has entries.
        /// </summary>
        private bool HasAreaFormatting(FarPoint.Win.Chart.RadarAreaSeries inSeries)
        {
            if (inSeries.AreaBorders.Count > 0 || inSeries.AreaFills.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the converted area border at the index, or null past the end of AreaBorders.
        /// </summary>
        private BorderLine GetAreaBorder(FarPoint.Win.Chart.RadarAreaSeries inSeries, int pointIndex)
        {
            BorderLine border = null;

            if (pointIndex < inSeries.AreaBorders.Count)
            {
                border = this.ConvertBorderLine(inSeries.AreaBorders[pointIndex]);
            }

            return border;
        }

        /// <summary>
        /// Returns the converted area fill at the index, or null past the end of AreaFills.
        /// </summary>
        private FillInfo GetAreaFill(FarPoint.Win.Chart.RadarAreaSeries inSeries, int pointIndex)
        {
            FillInfo fill = null;

            if (pointIndex < inSeries.AreaFills.Count)
            {
                fill = this.ConvertFill(inSeries.AreaFills[pointIndex]);
            }

            return fill;
        }

        #endregion

        #region common functions

        /// <summary>
        /// Takes the RadarSeries base type, so point, line and area series share it. The literal
        /// name is stored first, then the name formula is read, then the categories.
        /// </summary>
        private void SetSeriesNameAndCategories(short chartGroupIndex, bool excludeRevision, SeriesCache serieCache, FarPoint.Win.Chart.RadarSeries series)
        {
            if (serieCache != null && series != null)
            {
                // series name
                serieCache.SeriesName = series.SeriesName;
                // This wrapper passes testNameFormula as false, so the name formula is never
                // replaced with a generated defined name on this path.
                SetSeriesNameSource(chartGroupIndex, excludeRevision, series.SeriesNameDataSource, serieCache);

                // category names
                SetCategoryNames(chartGroupIndex, excludeRevision, series.CategoryNames, serieCache);
            }
        }

        #endregion

        #region JalneFenChartWriterSupportCustomNames

        /// <summary>
        /// Returns a new ArrayList holding the CT_DefinedName objects that GetDefinedNameReference
        /// has created since the last SetCustomNamesForChartEx call.
        /// </summary>
        ArrayList JalneFenChartWriterSupportCustomNames.GetCustomNamesForChartEx()
        {
            // Copying the Values into a new list means later additions to the table do not change
            // what the caller received.
            return new ArrayList(customNameTable.Values);
        }

        /// <summary>
        /// Clears the generated-name table and records the names in use, so generated names avoid
        /// them.
        /// </summary>
        void JalneFenChartWriterSupportCustomNames.SetCustomNamesForChartEx(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_DefinedName[] names)
        {
            // Both collections are replaced on every call, which also discards names generated
            // before it.
            customNameTable = new Hashtable();
            customNameSet = new HashSet<string>();

            // A null array leaves both collections empty, so generation then only has its own
            // counter to avoid.
            if (names == null)
                return;


            // Only the name strings are kept. The CT_DefinedName objects passed in are not added
            // to customNameTable.
            for (int num = 0; num < names.Length; ++num)
            {
                FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_DefinedName definedName = names[num];
                // HashSet.Add ignores duplicates, so repeated input names are harmless.
                customNameSet.Add(definedName.name);
            }
        }

        /// <summary>
        /// Returns a defined name that stands for the formula, creating a CT_DefinedName the first
        /// time a formula text is seen. Empty formulas and ones containing #REF! are returned
        /// unchanged.
        /// </summary>
        private string GetDefinedNameReference(short chartGroupIndex, string formula, FarPoint.CalcEngine.Expression expression)
        {
            // do not create for ref error or null
            if(string.IsNullOrEmpty(formula) || formula.Contains("#REF!"))
            {
                // Passing these through means no defined name is created for an error or missing
                // reference, and a null stays null for the caller's emptiness check.
                return formula;
            }

            // The table is keyed by exact formula text, so identical formulas share one defined
            // name and textually different equivalents get separate ones.
            if (customNameTable.ContainsKey(formula))
            {
                return (customNameTable[formula] as FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_DefinedName).name;
            }

            // A parser is created per call and used only to turn the expression back into text
            // below.
            SpParser parser = new FarPoint.Win.Spread.Model.Parser();
            // Candidate names are ChartDataPrefix followed by the counter. For example, with the
            // counter at 3 and names 3 and 4 already in customNameSet, the loop settles on 5 and
            // the increment below leaves the counter at 6.
            var name = ChartDataPrefix + definedNameCounter;
            // Only the recorded input names are checked here. Generated names are not added to
            // customNameSet, and they stay distinct because the counter only ever grows.
            while (customNameSet.Contains(name))
            {
                definedNameCounter++;
                name = ChartDataPrefix + definedNameCounter;
            }

            // Incremented after choosing, so the next call starts past the name just used.
            definedNameCounter++;
            FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_DefinedName definedName = new FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_DefinedName();

            // save in the hashtable
            customNameTable[formula] = definedName;

            // Sheet scoping is applied only when a real group index is given. With -1 these
            // properties are left at their defaults.
            if (chartGroupIndex != -1)
            {
                definedName.localSheetIdSpecified = false;
                definedName.hidden = true;
                definedName.localSheetId = (uint)chartGroupIndex;
            }

            // The name is set after the object is already stored in the table, so the cached entry
            // and the returned value stay the same object and string.
            definedName.name = name;
            // The stored value is the expression turned back into text, not the formula string
            // passed in.
            definedName.Value = parser.Unparse(expression, 0, 0, false);
            return name;
        }
        #endregion

        #region common functions

        /// <summary>
        /// Wrapper that never requests defined-name substitution.
        /// </summary>
        private void SetSeriesNameSource(short chartGroupIndex, bool excludeRevision, object source, SeriesCache serieCache)
        {
            SetSeriesNameFromSource(chartGroupIndex, excludeRevision, source, serieCache, false);
        }

        /// <summary>
        /// Resolves a series-name formula from either a SeriesDataField or a SeriesDataSource and
        /// hands the result to ReadSeriesName. Any other source type, or an empty formula, does
        /// nothing.
        /// </summary>
        private void SetSeriesNameFromSource(short chartGroupIndex, bool excludeRevision, object source, SeriesCache serieCache, bool testNameFormula)
        {
            bool barFormula = false;
            FarPoint.CalcEngine.Expression expression = null;
            // A direct field holds the name formula itself, while a data source holds it in its
            // SeriesName field.
            if (source is SeriesDataField)
            {
                var field = source as SeriesDataField;
                string formula = field.Formula;

                if (!string.IsNullOrEmpty(formula))
                {
                    // ResolveFormulaText may return "#REF!", the original text, or null for array,
                    // error or unparsable formulas. Null makes the read below be skipped.
                    formula = ResolveFormulaText(chartGroupIndex, excludeRevision, formula, field, ref barFormula, ref expression);
                    // Name and string-literal expressions stay inline on this branch, while
                    // anything else, such as a range reference, is swapped for a generated defined
                    // name.
                    if (testNameFormula && !(expression is FarPoint.CalcEngine.NameExpression) && !(expression is FarPoint.CalcEngine.StringExpression))
                    {
                        formula = GetDefinedNameReference(chartGroupIndex, formula, expression);
                    }

                    // Checked again because substitution can return the formula unchanged,
                    // including null.
                    if (!string.IsNullOrEmpty(formula))
                    {
                        ReadSeriesName(chartGroupIndex, excludeRevision, formula, serieCache);
                    }
                }
            }
            else if (source is SeriesDataSource)
            {
                // The name's field is checked for null before its formula is read.
                var dataSource = source as SeriesDataSource;
                if (dataSource.SeriesName != null && !string.IsNullOrEmpty(dataSource.SeriesName.Formula))
                {
                    string formula = ResolveFormulaText(chartGroupIndex, excludeRevision, dataSource.SeriesName.Formula, dataSource.SeriesName, ref barFormula, ref expression);
                    // This branch exempts only NameExpression, so a string-literal name here would
                    // also be turned into a defined name when substitution is requested.
                    if (testNameFormula && !(expression is FarPoint.CalcEngine.NameExpression))
                    {
                        formula = GetDefinedNameReference(chartGroupIndex, formula, expression);
                    }

                    if (!string.IsNullOrEmpty(formula))
                    {
                        ReadSeriesName(chartGroupIndex, excludeRevision, formula, serieCache);
                    }
                }
            }
        }

        /// <summary>
        /// Wrapper that reads category names without defined-name substitution.
        /// </summary>
        private void SetCategoryNames(short chartGroupIndex, bool excludeRevision, StringCollection source, SeriesCache serieCache)
        {
            SetCategoryNamesFromStrings(chartGroupIndex, excludeRevision, source, serieCache, false);
        }

        /// <summary>
        /// Reads the category formula, if any, then appends the cached category strings. The cached
        /// strings are copied whether or not a formula was read.
        /// </summary>
        private void SetCategoryNamesFromStrings(short chartGroupIndex, bool excludeRevision, StringCollection source, SeriesCache serieCache, bool testNameFormula)
        {
            if (source != null)
            {
                bool isBarFormula = false;
                FarPoint.CalcEngine.Expression expression = null;
                // Category formulas come either from the collection's own field or from the
                // Category field of a data source.
                if (source.DataSource is SeriesDataField)
                {
                    var field = source.DataSource as SeriesDataField;
                    string formula = field.Formula;
                    if (!string.IsNullOrEmpty(formula))
                    {
                        // Null from ResolveFormulaText means array, error or unparsable formula,
                        // and the category read is then skipped.
                        formula = ResolveFormulaText(chartGroupIndex, excludeRevision, formula, field, ref isBarFormula, ref expression);
                        if (testNameFormula && !(expression is FarPoint.CalcEngine.NameExpression))
                        {
                            formula = GetDefinedNameReference(chartGroupIndex, formula, expression);
                        }

                        if (!string.IsNullOrEmpty(formula))
                        {
                            ReadCategory(chartGroupIndex, excludeRevision, formula, serieCache);
                            // The orientation is recorded only on the direct-field branch. The
                            // data-source branch leaves CategoryOrientation as it was.
                            serieCache.CategoryOrientation = field.DataOrientation.ToString();
                        }
                    }
                }
                else if (source.DataSource is SeriesDataSource)
                {
                    // A data source without a Category field yields no formula read, but its
                    // cached strings are still copied below.
                    var dataSource = source.DataSource as SeriesDataSource;
                    var field = dataSource.Category;
                    if (field != null)
                    {
                        string formula = field.Formula;
                        if (!string.IsNullOrEmpty(formula))
                        {
                            formula = ResolveFormulaText(chartGroupIndex, excludeRevision, formula, field, ref isBarFormula, ref expression);
                            if (testNameFormula && !(expression is FarPoint.CalcEngine.NameExpression))
                            {
                                formula = GetDefinedNameReference(chartGroupIndex, formula, expression);
                            }

                            if (!string.IsNullOrEmpty(formula))
                            {
                                ReadCategory(chartGroupIndex, excludeRevision, formula, serieCache);
                            }
                        }
                    }
                }

                // values
                if (source != null && source.Count > 0)
                {
                    // Strings are appended, not assigned, so any values already in the list are
                    // kept ahead of them.
                    for (int listIndex = 0; listIndex < source.Count; listIndex++)
                    {
                        serieCache.CategoryValueList.Add(source[listIndex]);
                    }

                    // The count is the whole list length, including anything that was already in
                    // it.
                    serieCache.CategoryCount = serieCache.CategoryValueList.Count;
                }
            }
        }

        /// <summary>
        /// Multi-level categories: after the same formula handling as single-level names, each row
        /// of the collection becomes one string list.
        /// </summary>
        private void SetCategoryCollections(short chartGroupIndex, bool excludeRevision, StringCollectionCollection source, SeriesCache serieCache, bool testNameFormula)
        {
            if (source != null)
            {
                bool isBarFormula = false;
                FarPoint.CalcEngine.Expression expression = null;
                if (source.DataSource is SeriesDataField)
                {
                    var field = source.DataSource as SeriesDataField;
                    string formula = field.Formula;
                    if (!string.IsNullOrEmpty(formula))
                    {
                        formula = ResolveFormulaText(chartGroupIndex, excludeRevision, formula, field, ref isBarFormula, ref expression);
                        if (testNameFormula && !(expression is FarPoint.CalcEngine.NameExpression))
                        {
                            formula = GetDefinedNameReference(chartGroupIndex, formula, expression);
                        }

                        if (!string.IsNullOrEmpty(formula))
                        {
                            ReadCategory(chartGroupIndex, excludeRevision, formula, serieCache);
                            serieCache.CategoryOrientation = field.DataOrientation.ToString();
                        }
                    }
                }
                else if (source.DataSource is SeriesDataSource)
                {
                    var dataSource = source.DataSource as SeriesDataSource;
                    var field = dataSource.Category;
                    if (field != null)
                    {
                        string formula = field.Formula;
                        if (!string.IsNullOrEmpty(formula))
                        {
                            formula = ResolveFormulaText(chartGroupIndex, excludeRevision, formula, field, ref isBarFormula, ref expression);
                            if (testNameFormula && !(expression is FarPoint.CalcEngine.NameExpression))
                            {
                                formula = GetDefinedNameReference(chartGroupIndex, formula, expression);
                            }

                            if (!string.IsNullOrEmpty(formula))
                            {
                                ReadCategory(chartGroupIndex, excludeRevision, formula, serieCache);
                            }
                        }
                    }
                }

                // values
                if (source != null && source.Count > 0)
                {
                    // Rows are taken in order, but each is inserted at the front, so the cached
                    // list ends up in reverse row order.
                    for (int rowIndex = 0; rowIndex < source.Count; rowIndex++)
                    {
                        // Stored as List<string> and reached through the non-generic IList so
                        // values can be added by column index below.
                        System.Collections.IList rowValueList = new List<string>();
                        // Short rows are not padded. A row with fewer columns than MaxColumnCount
                        // just gives a shorter list.
                        for (int columnIndex = 0; columnIndex < source.MaxColumnCount; columnIndex++)
                        {
                            if (source[rowIndex].Count > columnIndex)
                                rowValueList.Add(source[rowIndex][columnIndex]);

                        }

                        // Example: rows [A, B] then [X] with MaxColumnCount 2 give [[X], [A, B]],
                        // and CategoryCount becomes 2.
                        serieCache.CategoryCollectionValueList.Insert(0, rowValueList as IList<string>);
                    }

                    // The count is the widest row, not the number of rows or the sum of values.
                    serieCache.CategoryCount = source.MaxColumnCount;
                }
            }
        }

        /// <summary>
        /// Wrapper that reads numeric categories without defined-name substitution.
        /// </summary>
        private void SetCategoryValues(short chartGroupIndex, bool excludeRevision, DoubleCollection source, SeriesCache serieCache)
        {
            SetCategoryDoubles(chartGroupIndex, excludeRevision, source, serieCache, false);
        }

        /// <summary>
        /// Numeric categories. When the formula resolves to an array expression, values come from
        /// the field's first segment instead of the cached doubles, and may turn out to be strings.
        /// </summary>
        private void SetCategoryDoubles(short chartGroupIndex, bool excludeRevision, DoubleCollection source, SeriesCache serieCache, bool testNameFormula)
        {
            if (source != null)
            {
                // Kept outside the branches so the array path below can read the field's segments.
                SeriesDataField field = null;
                bool isBarFormula = false;
                FarPoint.CalcEngine.Expression expression = null;
                if (source.DataSource is SeriesDataField)
                {
                    var dataField = source.DataSource as SeriesDataField;
                    field = dataField;
                    string formula = dataField.Formula;
                    if (!string.IsNullOrEmpty(formula))
                    {
                        formula = ResolveFormulaText(chartGroupIndex, excludeRevision, formula, dataField, ref isBarFormula, ref expression);
                        if (testNameFormula && !(expression is FarPoint.CalcEngine.NameExpression))
                        {
                            formula = GetDefinedNameReference(chartGroupIndex, formula, expression);
                        }

                        if (!string.IsNullOrEmpty(formula))
                        {
                            // ReadCategoryWithFlag takes the flag by reference, so it may also
                            // change isBarFormula before the values step reads it.
                            ReadCategoryWithFlag(chartGroupIndex, excludeRevision, formula, serieCache, ref isBarFormula);

                            serieCache.CategoryOrientation = dataField.DataOrientation.ToString();
                        }
                    }
                }
                else if (source.DataSource is SeriesDataSource)
                {
                    var dataSource = source.DataSource as SeriesDataSource;
                    var dataField = dataSource.Category;
                    field = dataField;
                    if (dataField != null)
                    {
                        string formula = dataField.Formula;
                        if (!string.IsNullOrEmpty(formula))
                        {
                            formula = ResolveFormulaText(chartGroupIndex, excludeRevision, formula, dataField, ref isBarFormula, ref expression);
                            if (testNameFormula && !(expression is FarPoint.CalcEngine.NameExpression))
                            {
                                formula = GetDefinedNameReference(chartGroupIndex, formula, expression);
                            }

                            if (!string.IsNullOrEmpty(formula))
                            {
                                ReadCategoryWithFlag(chartGroupIndex, excludeRevision, formula, serieCache, ref isBarFormula);
                            }
                        }
                    }
                }

                // values
                if (source != null && source.Count > 0)
                {
                    // When ResolveFormulaText marks an array formula it also sets the formula to
                    // null, so no ReadCategoryWithFlag call happens on that path. The flag is only
                    // set where field holds the non-null field just resolved.
                    if (isBarFormula)
                    {
                        // Only the first segment is read, and its count decides how many values
                        // are taken.
                        ISegmentData segmentData = field.Segments[0];
                        int count = segmentData.Count;

                        // A segment holding strings fills CategoryValueList instead of
                        // CategoryDoubleList, giving text categories.
                        if (segmentData.ContainStringValue())
                        {
                            for (int i = 0; i < count; i++)
                            {
                                string value = (string)segmentData.GetValue(i);
                                // Empty strings are skipped, so ["a", "", "c"] adds two values and
                                // CategoryCount is 2, not 3.
                                if(!string.IsNullOrEmpty(value))
                                    serieCache.CategoryValueList.Add(value);
                            }

                            // The count covers the whole string list, not only the values just
                            // added.
                            serieCache.CategoryCount = serieCache.CategoryValueList.Count;
                        }
                        else
                        {
                            // Each value is unboxed straight to double, which works only when the
                            // segment holds boxed doubles.
                            for (int i = 0; i < count; i++)
                                serieCache.CategoryDoubleList.Add((double)segmentData.GetValue(i));

                            serieCache.CategoryCount = serieCache.CategoryDoubleList.Count;
                        }
                    }
                    else
                    {
                        // Without an array formula, the cached doubles are appended in order.
                        for (int i = 0; i < source.Count; i++)
                        {
                            serieCache.CategoryDoubleList.Add(source[i]);
                        }

                        serieCache.CategoryCount = serieCache.CategoryDoubleList.Count;
                    }
                }
            }
        }

        /// <summary>
        /// Wrapper that reads series values from the given data slot without defined-name
        /// substitution.
        /// </summary>
        private void SetValues(short chartGroupIndex, bool excludeRevision, int index, DoubleCollection source, SeriesCache serieCache)
        {
            SetValuesFromSource(chartGroupIndex, excludeRevision, index, source, serieCache, false);
        }

        /// <summary>
        /// Resolves the value formula, from the field itself or from the Data entry at index in a
        /// data source, reads it, then appends the cached doubles.
        /// </summary>
        private void SetValuesFromSource(short chartGroupIndex, bool excludeRevision, int index, DoubleCollection source, SeriesCache serieCache, bool testNameFormula)
        {
            if (source != null)
            {
                bool barFormula = false;
                FarPoint.CalcEngine.Expression expression = null;
                if (source.DataSource is SeriesDataField)
                {
                    var dataField = source.DataSource as SeriesDataField;
                    string formula = dataField.Formula;
                    if (!string.IsNullOrEmpty(formula))
                    {
                        formula = ResolveFormulaText(chartGroupIndex, excludeRevision, formula, dataField, ref barFormula, ref expression);
                        if (testNameFormula && !(expression is FarPoint.CalcEngine.NameExpression))
                        {
                            formula = GetDefinedNameReference(chartGroupIndex, formula, expression);
                        }

                        if (!string.IsNullOrEmpty(formula))
                        {
                            ReadValues(chartGroupIndex, excludeRevision, formula, serieCache);

                            serieCache.DataOrientation = dataField.DataOrientation.ToString();
                        }
                    }
                }
                else if (source.DataSource is SeriesDataSource)
                {
                    var dataSource = source.DataSource as SeriesDataSource;
                    // An index outside Data, or an entry with an empty formula, skips the formula
                    // read, but the cached values below are still copied.
                    if (dataSource.Data != null && index < dataSource.Data.Count && !string.IsNullOrEmpty(dataSource.Data[index].Formula))
                    {
                        string formula = ResolveFormulaText(chartGroupIndex, excludeRevision, dataSource.Data[index].Formula, dataSource.Data[index], ref barFormula, ref expression);
                        if (testNameFormula && !(expression is FarPoint.CalcEngine.NameExpression))
                        {
                            formula = GetDefinedNameReference(chartGroupIndex, formula, expression);
                        }

                        if (!string.IsNullOrEmpty(formula))
                        {
                            ReadValues(chartGroupIndex, excludeRevision, formula, serieCache);
                        }
                    }
                }

                // values
                if (source != null && source.Count > 0)
                {
                    // The cached values are appended whether or not a formula was read.
                    for (int listIndex = 0; listIndex < source.Count; listIndex++)
                    {
                        serieCache.ValueList.Add(source[listIndex]);
                    }

                    // ValueCount is the total list length, including anything that was already in
                    // it.
                    serieCache.ValueCount = serieCache.ValueList.Count;
                }
            }
        }

        /// <summary>
        /// Convenience overload for callers that need neither the array flag nor the parsed
        /// expression.
        /// </summary>
        private string ResolveFormula(short chartGropIndex, bool excludeRevision, string formula, SeriesDataField field)
        {
            bool noUse = false;
            return ResolveFormulaExpression(chartGropIndex, excludeRevision, formula, field, ref noUse);
        }

        /// <summary>
        /// Keeps the array flag but discards the parsed expression.
        /// </summary>
        private string ResolveFormulaExpression(short chartGropIndex, bool excludeRevision, string formula, SeriesDataField field, ref bool isBarFormula)
        {
            FarPoint.CalcEngine.Expression expression = null; return ResolveFormulaText(chartGropIndex, excludeRevision, formula, field, ref isBarFormula, ref expression);
        }

        /// <summary>
        /// Decides the formula text to read. With excludeRevision set, the formula comes back
        /// unchanged, expression stays null and isBarFormula is not touched.
        /// </summary>
        private string ResolveFormulaText(short chartGropIndex, bool excludeRevision, string formula, SeriesDataField field, ref bool isBarFormula, ref FarPoint.CalcEngine.Expression expression)
        {
            // Parsing and reference checks happen only when excludeRevision is false.
            if (!excludeRevision)
            {
                // A field flagged with a reference error becomes "#REF!", unless its text already
                // contains "#REF!", in which case the original text is kept.
                if (field.ReferenceError)
                {
                    if (!formula.Contains("#REF!"))
                    {
                        formula = "#REF!";
                    }
                }
                else
                {
                    // Text already containing "#REF!" is returned as is, without parsing.
                    if (!formula.Contains("#REF!"))
                    {
                        // Parsing with names lets the expression type be tested below, and the
                        // result is handed back through the ref parameter.
                        expression = this.ParseFormulaWithNames(chartGropIndex, formula);
                        // Array, error and unparsable results give null, which callers treat as
                        // nothing to read.
                        if ((expression is FarPoint.CalcEngine.ArrayExpression) || (expression is FarPoint.CalcEngine.ErrorExpression) || (expression == null))
                        {
                            formula = null;
                        }
                        // The flag is set even though the formula was just cleared, so callers can
                        // still switch to reading the field's segments.
                        isBarFormula = expression is FarPoint.CalcEngine.ArrayExpression;
                    }
                }
            }
            // Returns the original text, "#REF!", or null, as described above.
            return formula;
        }
        #endregion
    }
}
