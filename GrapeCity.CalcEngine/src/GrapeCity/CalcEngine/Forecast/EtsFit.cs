using System;
using System.Linq;

namespace GrapeCity.CalcEngine.Forecast
{
    /// <summary>
    /// Additive exponential triple smoothing (AAA: additive error, trend and season) fitted to a series, as the
    /// FORECAST.ETS functions define it. The level, trend and season start from the least-squares line and the mean
    /// deviation of each season position; alpha, beta and gamma (each 0 to 1) minimise the squared one-step errors.
    /// </summary>
    public sealed class EtsFit
    {
        /// <summary>The longest season the functions take.</summary>
        public const int MaxSeasonality = 8760;

        private readonly double[] y, startSeason;
        private readonly int m;
        private readonly double startLevel, startTrend;
        private double level, trend, sigma2;
        private double[] season;

        // The starting state: the least-squares line (through the means of the whole seasons when there are two or more,
        // else through the points; its level one step before the first point) and the mean deviation from it of each
        // season position, centred on zero.
        private EtsFit(double[] y, int m)
        {
            this.y = y;
            this.m = m;
            int seasons = m > 0 ? y.Length / m : 0;
            double a;
            if (seasons >= 2)
                Line(Enumerable.Range(0, seasons).Select(k => k * m + (m - 1) / 2.0).ToArray(),
                    Enumerable.Range(0, seasons).Select(k => y.Skip(k * m).Take(m).Average()).ToArray(), out a, out startTrend);
            else
                Line(Points(y.Length), y, out a, out startTrend);
            startLevel = a - startTrend;
            startSeason = new double[Math.Max(m, 1)];
            if (m == 0) return;
            var count = new int[m];
            for (int t = 0; t < y.Length; t++) { startSeason[t % m] += y[t] - a - startTrend * t; count[t % m]++; }
            for (int j = 0; j < m; j++) startSeason[j] /= count[j];
            double mean = startSeason.Average();
            for (int j = 0; j < m; j++) startSeason[j] -= mean;
        }

        /// <summary>The length of the season (0: none).</summary>
        public int Seasonality => m;

        public double Alpha { get; private set; }

        public double Beta { get; private set; }

        public double Gamma { get; private set; }

        /// <summary>Mean absolute scaled error: the mean absolute one-step error over that of the naive forecast.</summary>
        public double Mase { get; private set; }

        /// <summary>Symmetric mean absolute percentage error of the one-step forecasts.</summary>
        public double Smape { get; private set; }

        public double Mae { get; private set; }

        public double Rmse { get; private set; }

        /// <summary>
        /// Fits the series; <paramref name="seasonality"/> 1 detects the season, 0 fits none, from 2 on gives its length.
        /// #NUM! for a seasonality below 0 or above <see cref="MaxSeasonality"/>, or not shorter than the series.
        /// </summary>
        public static EtsFit Create(double[] values, int seasonality, out CalcError error)
        {
            error = CalcError.None;
            int m = seasonality == 1 ? DetectSeasonality(values) : seasonality;
            if (values.Length < 2 || m < 0 || m > MaxSeasonality || m >= values.Length) { error = CalcError.Number; return null; }
            var fit = new EtsFit(values, m < 2 ? 0 : m);
            fit.Optimise();
            return fit;
        }

        /// <summary>
        /// The season of a series: the lag, up to half its length, at which the autocorrelation of the deviations from
        /// the least-squares line peaks highest above the 95 % noise band; 0 when none does.
        /// </summary>
        public static int DetectSeasonality(double[] values)
        {
            int n = values.Length;
            Line(Points(n), values, out double a, out double b);
            var r = values.Select((v, t) => v - a - b * t).ToArray();
            double variance = r.Sum(x => x * x);
            if (n < 4 || variance <= 1e-12 * Math.Max(1, values.Sum(x => x * x))) return 0;
            int maxLag = Math.Min(n / 2, MaxSeasonality);
            var acf = new double[maxLag + 2];
            for (int k = 1; k <= Math.Min(maxLag + 1, n - 1); k++)
                for (int t = 0; t + k < n; t++)
                    acf[k] += r[t] * r[t + k] / variance;
            int best = 0;
            double threshold = 1.96 / Math.Sqrt(n);
            for (int k = 2; k <= maxLag; k++)
                if (acf[k] > threshold && acf[k] > acf[k - 1] && acf[k] >= acf[k + 1] && (best == 0 || acf[k] > acf[best]))
                    best = k;
            return best;
        }

        /// <summary>The forecast <paramref name="steps"/> steps after the last point (0: the smoothed last point).</summary>
        public double Forecast(double steps)
        {
            int k = (int)Math.Round(steps);
            return level + steps * trend + (m == 0 ? 0 : season[((y.Length - 1 + k) % m + m) % m]);
        }

        /// <summary>
        /// Half the width of the prediction interval of <see cref="Forecast"/> at <paramref name="confidence"/> (0 to 1):
        /// the normal quantile times the forecast error's deviation, whose variance grows with each step by the square of
        /// that step's weight (alpha, the trend's share alpha*beta*j, and the season's gamma*(1-alpha) once a season).
        /// </summary>
        public double ConfidenceInterval(double steps, double confidence)
        {
            int h = Math.Max(0, (int)Math.Round(steps));
            double sum = 1;
            for (int j = 1; j < h; j++)
            {
                double c = Alpha + Alpha * Beta * j + (m > 0 && j % m == 0 ? Gamma * (1 - Alpha) : 0);
                sum += c * c;
            }
            return NormalQuantile((1 + confidence) / 2) * Math.Sqrt(sigma2 * sum);
        }

        private static double[] Points(int n) => Enumerable.Range(0, n).Select(t => (double)t).ToArray();

        // The least-squares line v = a + b x.
        private static void Line(double[] x, double[] v, out double a, out double b)
        {
            double xm = x.Average(), vm = v.Average(), sxy = 0, sxx = 0;
            for (int t = 0; t < x.Length; t++) { sxy += (x[t] - xm) * (v[t] - vm); sxx += (x[t] - xm) * (x[t] - xm); }
            b = sxx == 0 ? 0 : sxy / sxx;
            a = vm - b * xm;
        }

        // One pass over the series from the starting state; the sum of squared one-step errors. With keep, the final state
        // and the error measures are kept.
        private double Run(double alpha, double beta, double gamma, bool keep)
        {
            int n = y.Length;
            double l = startLevel, b = startTrend;
            var s = (double[])startSeason.Clone();
            double sse = 0, sae = 0, sape = 0, naive = 0;
            for (int t = 0; t < n; t++)
            {
                int j = m > 0 ? t % m : 0;
                double f = l + b + s[j], e = y[t] - f;
                sse += e * e;
                sae += Math.Abs(e);
                double scale = Math.Abs(y[t]) + Math.Abs(f);
                sape += scale == 0 ? 0 : 2 * Math.Abs(e) / scale;
                if (t > 0) naive += Math.Abs(y[t] - y[t - 1]);
                l = l + b + alpha * e;
                b += alpha * beta * e;
                s[j] += gamma * (1 - alpha) * e;
            }
            if (keep)
            {
                level = l; trend = b; season = s; sigma2 = sse / n;
                Alpha = alpha; Beta = beta; Gamma = m > 0 ? gamma : 0;
                Mae = sae / n; Rmse = Math.Sqrt(sse / n); Smape = sape / n;
                Mase = naive == 0 ? (sae == 0 ? 0 : double.PositiveInfinity) : Mae / (naive / (n - 1));
            }
            return sse;
        }

        // A grid of tenths, then a pattern search with halving steps, each parameter kept within 0 and 1.
        private void Optimise()
        {
            var best = new double[3];
            double bestSse = double.MaxValue;
            int gammaSteps = m > 0 ? 10 : 0;
            for (int i = 0; i <= 10; i++)
                for (int j = 0; j <= 10; j++)
                    for (int k = 0; k <= gammaSteps; k++)
                    {
                        double sse = Run(i / 10.0, j / 10.0, k / 10.0, false);
                        if (sse < bestSse) { bestSse = sse; best = new[] { i / 10.0, j / 10.0, k / 10.0 }; }
                    }
            for (double step = 0.05; step > 1e-4; step /= 2)
            {
                bool moved = true;
                while (moved)
                {
                    moved = false;
                    for (int p = 0; p < (m > 0 ? 3 : 2); p++)
                        foreach (double d in new[] { step, -step })
                        {
                            var trial = (double[])best.Clone();
                            trial[p] = Math.Max(0, Math.Min(1, trial[p] + d));
                            double sse = Run(trial[0], trial[1], trial[2], false);
                            if (sse < bestSse - 1e-12) { bestSse = sse; best = trial; moved = true; }
                        }
                }
            }
            Run(best[0], best[1], best[2], true);
        }

        // The standard normal quantile (Acklam's rational approximation, relative error below 1.2e-9).
        private static double NormalQuantile(double p)
        {
            double q = p < 0.5 ? p : 1 - p, x;
            if (q < 0.02425)
            {
                double r = Math.Sqrt(-2 * Math.Log(q));
                x = (((((-7.784894002430293e-03 * r - 3.223964580411365e-01) * r - 2.400758277161838e+00) * r - 2.549732539343734e+00) * r + 4.374664141464968e+00) * r + 2.938163982698783e+00)
                    / ((((7.784695709041462e-03 * r + 3.224671290700398e-01) * r + 2.445134137142996e+00) * r + 3.754408661907416e+00) * r + 1);
            }
            else
            {
                double r = q - 0.5, r2 = r * r;
                x = (((((-3.969683028665376e+01 * r2 + 2.209460984245205e+02) * r2 - 2.759285104469687e+02) * r2 + 1.383577518672690e+02) * r2 - 3.066479806614716e+01) * r2 + 2.506628277459239e+00) * r
                    / (((((-5.447609879822406e+01 * r2 + 1.615858368580409e+02) * r2 - 1.556989798598866e+02) * r2 + 6.680131188771972e+01) * r2 - 1.328068155288572e+01) * r2 + 1);
            }
            return p < 0.5 ? x : -x;
        }
    }
}
