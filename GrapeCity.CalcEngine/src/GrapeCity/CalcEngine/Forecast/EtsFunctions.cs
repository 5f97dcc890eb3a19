using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.CalcEngine.Forecast
{
    /// <summary>
    /// The worksheet functions of exponential triple smoothing: FORECAST.ETS, FORECAST.ETS.CONFINT,
    /// FORECAST.ETS.SEASONALITY and FORECAST.ETS.STAT. Their optional arguments: seasonality (1, the default, detects
    /// it; 0 none; up to 8760 its length), data completion (1, the default, interpolates missing points; 0 takes them as
    /// zeros), aggregation of values of one time (1 AVERAGE, the default, 2 COUNT, 3 COUNTA, 4 MAX, 5 MEDIAN, 6 MIN, 7 SUM).
    /// </summary>
    internal static class EtsFunctions
    {
        private static readonly object cacheLock = new object();
        private static (double[] values, int seasonality, EtsFit fit) cache;

        internal static void Register(Dictionary<string, Function> table)
        {
            void Add(string name, int min, int max, Func<Arguments, object> body)
                => table[name] = new DelegateFunction(name, min, max, FunctionCategory.Statistical, body);

            Add("FORECAST.ETS", 3, 6, a =>
            {
                var model = Series(a, 1, 2, 4, 5);
                var fit = Fit(model, Seasonality(a, 3));
                return Result(fit.Forecast(Steps(a, model)));
            });
            Add("FORECAST.ETS.CONFINT", 3, 7, a =>
            {
                var model = Series(a, 1, 2, 5, 6);
                double level = a.Number(3, 0.95);
                if (level <= 0 || level >= 1) return CalcError.Number;
                var fit = Fit(model, Seasonality(a, 4));
                return Result(fit.ConfidenceInterval(Steps(a, model), level));
            });
            Add("FORECAST.ETS.SEASONALITY", 2, 4, a => (double)Fit(Series(a, 0, 1, 2, 3), 1).Seasonality);
            Add("FORECAST.ETS.STAT", 3, 6, a =>
            {
                var model = Series(a, 0, 1, 4, 5);
                int type = (int)a.Number(2);
                if (type < 1 || type > 8) return CalcError.Number;
                if (type == 8) return model.Step;
                var fit = Fit(model, Seasonality(a, 3));
                return Result(new[] { fit.Alpha, fit.Beta, fit.Gamma, fit.Mase, fit.Smape, fit.Mae, fit.Rmse }[type - 1]);
            });
        }

        private static object Result(double d) => double.IsNaN(d) || double.IsInfinity(d) ? (object)CalcError.Number : d;

        // The values and timeline arguments as a series; #NUM! for a timeline without an even step or a wrong option.
        private static EtsModel Series(Arguments a, int values, int timeline, int completion, int aggregation)
        {
            double fill = a.Number(completion, 1), kind = Math.Truncate(a.Number(aggregation, 1));
            if ((fill != 0 && fill != 1) || kind < 1 || kind > 7) throw new CalcException(CalcError.Number);
            var model = EtsModel.Create(a.Table(values).Cast<object>().ToList(), a.Table(timeline).Cast<object>().ToList(),
                fill == 1, (AggregateFunction)(int)(kind - 1), out CalcError error);
            if (error != CalcError.None) throw new CalcException(error);
            return model ?? throw new CalcException(CalcError.Number);
        }

        private static int Seasonality(Arguments a, int i) => (int)Math.Truncate(a.Number(i, 1));

        // The steps from the last point to the target date; #NUM! before the end of the timeline.
        private static double Steps(Arguments a, IEtsModel model)
        {
            double steps = (a.Number(0) - model.Timelines[model.Count - 1]) / model.Step;
            return steps < 0 ? throw new CalcException(CalcError.Number) : steps;
        }

        // The fit of a series, kept for the next call on the same values (a forecast sheet asks for one fit many times).
        private static EtsFit Fit(IEtsModel model, int seasonality)
        {
            lock (cacheLock)
                if (cache.fit != null && cache.seasonality == seasonality && cache.values.SequenceEqual(model.Values))
                    return cache.fit;
            var fit = EtsFit.Create(model.Values, seasonality, out CalcError error);
            if (fit == null) throw new CalcException(error);
            lock (cacheLock)
                cache = (model.Values, seasonality, fit);
            return fit;
        }
    }
}
