using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.CalcEngine.Forecast
{
    /// <summary>
    /// The historical series of the FORECAST.ETS functions: value and time pairs sorted by time, the values of one time
    /// aggregated, laid on the timeline's even step (at most 30 % of the points may be missing), and the missing points
    /// completed (by linear interpolation, or as zeros).
    /// </summary>
    public sealed class EtsModel : IEtsModel
    {
        private readonly double first;

        private EtsModel(double first, double step, double[] values)
        {
            this.first = first;
            Step = step;
            Values = values;
            Timelines = Enumerable.Range(0, values.Length).Select(i => first + i * step).ToArray();
        }

        public int Count => Values.Length;

        public double[] Timelines { get; }

        public double[] Values { get; }

        public double Step { get; }

        public double GetTimeline(int index) => first + index * Step;

        public int GetTimelineIndex(double time) => (int)Math.Round((time - first) / Step);

        /// <summary>
        /// The series of <paramref name="values"/> over <paramref name="timeline"/> (cells in the same order); null, with
        /// <paramref name="error"/> None, when the timeline has no even step. Errors: #N/A for lists of different sizes, an
        /// error a cell holds, #VALUE! for a time that is no number, #NUM! for fewer than two times or no value at all.
        /// </summary>
        public static EtsModel Create(IList<object> values, IList<object> timeline, bool interpolate, AggregateFunction aggregation, out CalcError error)
        {
            error = CalcError.None;
            if (values.Count != timeline.Count) { error = CalcError.NotAvailable; return null; }
            var points = new SortedDictionary<double, List<double>>();
            for (int i = 0; i < values.Count; i++)
            {
                object t = timeline[i], v = values[i];
                if (t is CalcError || v is CalcError) { error = t is CalcError e ? e : (CalcError)v; return null; }
                if (t == null) continue;
                if (!(t is double time)) { error = CalcError.Value; return null; }
                if (!points.TryGetValue(time, out var list)) points[time] = list = new List<double>();
                if (v is double d) list.Add(d);
            }
            if (points.Count < 2 || points.Values.All(l => l.Count == 0)) { error = CalcError.Number; return null; }

            double[] times = points.Keys.ToArray();
            double step = Enumerable.Range(1, times.Length - 1).Min(i => times[i] - times[i - 1]);
            double span = (times[times.Length - 1] - times[0]) / step;
            int count = (int)Math.Round(span) + 1;
            if (Math.Abs(span + 1 - count) > 1e-6 || times.Any(t => Math.Abs((t - times[0]) / step - Math.Round((t - times[0]) / step)) > 1e-6)
                || (count - times.Length) > 0.3 * count)
                return null;

            var series = Enumerable.Repeat(double.NaN, count).ToArray();
            foreach (var p in points)
                series[(int)Math.Round((p.Key - times[0]) / step)] = Aggregate(p.Value, aggregation);
            Complete(series, interpolate);
            return new EtsModel(times[0], step, series);
        }

        private static double Aggregate(List<double> list, AggregateFunction aggregation)
        {
            switch (aggregation)
            {
                case AggregateFunction.Count:
                case AggregateFunction.CountA: return list.Count;
            }
            if (list.Count == 0) return double.NaN;
            switch (aggregation)
            {
                case AggregateFunction.Maximum: return list.Max();
                case AggregateFunction.Minimum: return list.Min();
                case AggregateFunction.Sum: return list.Sum();
                case AggregateFunction.Median:
                    var s = list.OrderBy(x => x).ToList();
                    return s.Count % 2 == 1 ? s[s.Count / 2] : (s[s.Count / 2 - 1] + s[s.Count / 2]) / 2;
                default: return list.Average();
            }
        }

        // Fills the NaN points: zeros, or the straight line between the known neighbours (the nearest one at the ends).
        private static void Complete(double[] series, bool interpolate)
        {
            for (int i = 0; i < series.Length; i++)
            {
                if (!double.IsNaN(series[i])) continue;
                if (!interpolate) { series[i] = 0; continue; }
                int before = i - 1, after = i + 1;
                while (after < series.Length && double.IsNaN(series[after])) after++;
                if (before < 0) series[i] = series[after];
                else if (after >= series.Length) series[i] = series[before];
                else series[i] = series[before] + (series[after] - series[before]) * (i - before) / (after - before);
            }
        }
    }
}
