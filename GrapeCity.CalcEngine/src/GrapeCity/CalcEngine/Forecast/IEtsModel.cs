namespace GrapeCity.CalcEngine.Forecast
{
    /// <summary>
    /// A historical series laid on an even timeline, as exponential triple smoothing (FORECAST.ETS) takes it: the points
    /// sorted by time, duplicates aggregated, missing points completed.
    /// </summary>
    public interface IEtsModel
    {
        /// <summary>The number of points of the timeline (the missing ones completed).</summary>
        int Count { get; }

        /// <summary>The time of each point.</summary>
        double[] Timelines { get; }

        /// <summary>The value of each point.</summary>
        double[] Values { get; }

        /// <summary>The even step between two points.</summary>
        double Step { get; }

        /// <summary>The time of point <paramref name="index"/>, also before or past the series (one step a point).</summary>
        double GetTimeline(int index);

        /// <summary>The index of the point nearest to <paramref name="time"/> (below 0 or from <see cref="Count"/> on outside the series).</summary>
        int GetTimelineIndex(double time);
    }
}
