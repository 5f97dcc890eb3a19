/*
 * Keeps lookup data for a chart designer: two numbered enums, two type-to-string maps, and a set
 * of float constants. Each map is built on the first read of its property from strings in
 * FarPoint.Win.Chart.Design.Source.Resources, stored in a static field, and returned on every
 * later read. The series map and the plot-area map are independent, so reading one never builds
 * the other. The enums and constants are plain values with no logic attached.
 */
using FarPoint.Win;
using System;

#region combined

/// <summary>
/// Static and internal, so the maps live once per application domain and every caller in the
/// assembly shares the same instances.
/// </summary>
internal static class ChartResourceMaps
{
    #region enums
    /// <summary>
    /// Only the numeric values count here, not the declaration order. The 24 members cover 0
    /// through 18 and 22 through 26, so 19, 20 and 21 have no name. The default value 0 is Code0.
    /// </summary>
    public enum ElementKind
    {
        Code6 = 6,
        Code3 = 3,
        Code7 = 7,
        Code8 = 8,
        Code5 = 5,
        Code2 = 2,
        Code9 = 9,
        Code11 = 11,
        Code12 = 12,
        Code13 = 13,
        Code14 = 14,
        Code4 = 4,
        Code1 = 1,
        Code10 = 10,
        Code15 = 15,
        Code26 = 26,
        Code0 = 0,
        Code16 = 16,
        Code17 = 17,
        Code18 = 18,
        Code22 = 22,
        Code23 = 23,
        Code24 = 24,
        Code25 = 25,
    }

    /// <summary>
    /// 45 members cover 1, 2, 4, 5 and 7 through 47, with no member for 0, 3 or 6. So
    /// default(ResourceMode) is 0, which has no name, and Enum.IsDefined returns false for it.
    /// </summary>
    public enum ResourceMode
    {
        Mode4 = 4,
        Mode5 = 5,
        Mode1 = 1,
        Mode2 = 2,
        Mode24 = 24,
        Mode7 = 7,
        Mode25 = 25,
        Mode23 = 23,
        Mode33 = 33,
        Mode34 = 34,
        Mode35 = 35,
        Mode36 = 36,
        Mode37 = 37,
        Mode38 = 38,
        Mode39 = 39,
        Mode11 = 11,
        Mode16 = 16,
        Mode13 = 13,
        Mode17 = 17,
        Mode19 = 19,
        Mode21 = 21,
        Mode15 = 15,
        Mode9 = 9,
        Mode10 = 10,
        Mode12 = 12,
        Mode20 = 20,
        Mode18 = 18,
        Mode14 = 14,
        Mode8 = 8,
        Mode22 = 22,
        Mode40 = 40,
        Mode32 = 32,
        Mode29 = 29,
        Mode28 = 28,
        Mode27 = 27,
        Mode26 = 26,
        Mode30 = 30,
        Mode31 = 31,
        Mode41 = 41,
        Mode42 = 42,
        Mode43 = 43,
        Mode44 = 44,
        Mode45 = 45,
        Mode46 = 46,
        Mode47 = 47,
    }

    #endregion

    // Maps chart series types to their corresponding resource names
    private static System.Collections.Generic.Dictionary<System.Type, string> seriesNames;
    /// <summary>
    /// Returns the same mutable dictionary on every call, so an entry a caller adds or removes is
    /// seen by all later callers. Lookups match the exact runtime Type. A subclass of a listed
    /// series is not found: the indexer throws KeyNotFoundException, and TryGetValue returns false.
    /// </summary>
    public static System.Collections.Generic.Dictionary<System.Type, string> SeriesNames
    {
        get
        {
            // The null check is the only guard, so the 37 entries are added once on the first
            // read. The resource strings are read at that moment and not again.
            if (seriesNames == null)
            {
                seriesNames = new System.Collections.Generic.Dictionary<System.Type, string>();
                // Add throws ArgumentException on a duplicate key. Each type in this list appears
                // once, so a new entry must use a type that is not already present. Example:
                // SeriesNames[typeof(FarPoint.Win.Chart.PieSeries)] yields the value read from
                // Resources.PieSeries.
                seriesNames.Add(typeof(FarPoint.Win.Chart.AreaSeries), FarPoint.Win.Chart.Design.Source.Resources.AreaSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.BarSeries), FarPoint.Win.Chart.Design.Source.Resources.BarSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.CandlestickSeries), FarPoint.Win.Chart.Design.Source.Resources.CandlestickSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.ClusteredBarSeries), FarPoint.Win.Chart.Design.Source.Resources.ClusteredBarSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.HighLowAreaSeries), FarPoint.Win.Chart.Design.Source.Resources.HighLowAreaSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.HighLowBarSeries), FarPoint.Win.Chart.Design.Source.Resources.HighLowBarSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.HighLowCloseSeries), FarPoint.Win.Chart.Design.Source.Resources.HighLowCloseSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.LineSeries), FarPoint.Win.Chart.Design.Source.Resources.LineSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.OpenHighLowCloseSeries), FarPoint.Win.Chart.Design.Source.Resources.OpenHighLowCloseSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.PieSeries), FarPoint.Win.Chart.Design.Source.Resources.PieSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.SunburstSeries), FarPoint.Win.Chart.Design.Source.Resources.SunburstSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.PointSeries), FarPoint.Win.Chart.Design.Source.Resources.PointSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.PolarAreaSeries), FarPoint.Win.Chart.Design.Source.Resources.PolarAreaSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.PolarLineSeries), FarPoint.Win.Chart.Design.Source.Resources.PolarLineSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.PolarPointSeries), FarPoint.Win.Chart.Design.Source.Resources.PolarPointSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.RadarAreaSeries), FarPoint.Win.Chart.Design.Source.Resources.RadarAreaSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.RadarLineSeries), FarPoint.Win.Chart.Design.Source.Resources.RadarLineSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.RadarPointSeries), FarPoint.Win.Chart.Design.Source.Resources.RadarPointSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.StackedAreaSeries), FarPoint.Win.Chart.Design.Source.Resources.StackedAreaSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.StackedBarSeries), FarPoint.Win.Chart.Design.Source.Resources.StackedBarSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.StackedLineSeries), FarPoint.Win.Chart.Design.Source.Resources.StackedLineSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.StackedPointSeries), FarPoint.Win.Chart.Design.Source.Resources.StackedPointSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.XYBubbleSeries), FarPoint.Win.Chart.Design.Source.Resources.XYBubbleSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.XYLineSeries), FarPoint.Win.Chart.Design.Source.Resources.XYLineSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.XYPointSeries), FarPoint.Win.Chart.Design.Source.Resources.XYPointSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.XYZLineSeries), FarPoint.Win.Chart.Design.Source.Resources.XYZLineSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.XYZPointSeries), FarPoint.Win.Chart.Design.Source.Resources.XYZPointSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.XYZSurfaceSeries), FarPoint.Win.Chart.Design.Source.Resources.XYZSurfaceSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.TreemapSeries), FarPoint.Win.Chart.Design.Source.Resources.TreeMapSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.ClusteredBoxWhiskerSeries), FarPoint.Win.Chart.Design.Source.Resources.ClusteredBoxWhiskerSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.FunnelSeries), FarPoint.Win.Chart.Design.Source.Resources.FunnelSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.ParetoSeries), FarPoint.Win.Chart.Design.Source.Resources.ParetoSeries);
                // These two keys are taken as declared, but their values come from resource
                // members whose names end in Series. A caller looking up by the resource name's
                // spelling would not find the type.
                seriesNames.Add(typeof(FarPoint.Win.Chart.HistogramBar), FarPoint.Win.Chart.Design.Source.Resources.HistogramBarSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.HistogramLine), FarPoint.Win.Chart.Design.Source.Resources.HistogramLineSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.HistogramSeries), FarPoint.Win.Chart.Design.Source.Resources.HistogramSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.WaterfallSeries), FarPoint.Win.Chart.Design.Source.Resources.WaterfallSeries);
                seriesNames.Add(typeof(FarPoint.Win.Chart.BoxWhiskerSeries), FarPoint.Win.Chart.Design.Source.Resources.BoxWhiskerSeries);

            }
            // After the first call this returns the cached instance, even if callers have changed
            // its contents.
            return seriesNames;
        }
    }

    // Maps plot area types to their corresponding resource names
    private static System.Collections.Generic.Dictionary<System.Type, string> plotAreaNames;
    /// <summary>
    /// Works like SeriesNames, with eight plot-area entries and its own cached field. A lookup for
    /// a series type here fails, and a lookup for a plot-area type in SeriesNames fails too.
    /// </summary>
    public static System.Collections.Generic.Dictionary<System.Type, string> PlotAreaNames
    {
        get
        {
            // The first read builds and fills the dictionary; later reads skip straight to the
            // return.
            if (plotAreaNames == null)
            {

                plotAreaNames = new System.Collections.Generic.Dictionary<System.Type, string>();


                // Exact-type keys again, so a plot-area subclass must be added as its own entry to
                // be found.
                plotAreaNames.Add(typeof(FarPoint.Win.Chart.YPlotArea), FarPoint.Win.Chart.Design.Source.Resources.YPlotArea);
                plotAreaNames.Add(typeof(FarPoint.Win.Chart.XYPlotArea), FarPoint.Win.Chart.Design.Source.Resources.XYPlotArea);
                plotAreaNames.Add(typeof(FarPoint.Win.Chart.XYZPlotArea), FarPoint.Win.Chart.Design.Source.Resources.XYZPlotArea);
                plotAreaNames.Add(typeof(FarPoint.Win.Chart.PiePlotArea), FarPoint.Win.Chart.Design.Source.Resources.PiePlotArea);
                plotAreaNames.Add(typeof(FarPoint.Win.Chart.SunburstPlotArea), FarPoint.Win.Chart.Design.Source.Resources.SunburstPlotArea);
                plotAreaNames.Add(typeof(FarPoint.Win.Chart.PolarPlotArea), FarPoint.Win.Chart.Design.Source.Resources.PolarPlotArea);
                plotAreaNames.Add(typeof(FarPoint.Win.Chart.RadarPlotArea), FarPoint.Win.Chart.Design.Source.Resources.RadarPlotArea);
                plotAreaNames.Add(typeof(FarPoint.Win.Chart.TreemapPlotArea), FarPoint.Win.Chart.Design.Source.Resources.TreeMapPlotArea);


            }
            // Returns the shared cached dictionary; callers must not expect a fresh copy.
            return plotAreaNames;
        }
    }

    #region _Image Static Vars

    // Local scaling factors
    public const float DefaultScaleFactor = 0.75f;
    /// <summary>
    /// These are const fields, so their values are fixed when referencing code is built. A change
    /// only takes effect in code rebuilt against this class. The two scale factors are equal, so
    /// code that picks one or the other gets the same result.
    /// </summary>
    public const float DefaultAltScaleFactor = 0.75f;
    /// <summary>
    /// Negative while the spacing below is positive. Code that adds both to a position moves by -21
    /// and +15, a net shift of -6 when both are applied once.
    /// </summary>
    public const float DefaultOffset = -21.0f;
    public const float DefaultSpacing = 15.0f;

    #endregion _Image Static Vars

}

#endregion combined
