/*
 * Provides numerical routines shared by the statistical and engineering functions. A log-gamma
 * series underlies Gamma and the incomplete gamma and beta functions, and through those the
 * normal, t, chi-square and F distributions, while Inverse turns any increasing cdf into a
 * quantile by bisection. The sample helpers work on List<double>; Variance and StDev return object
 * so they can hand back CalcError.DivideByZero instead of a number. The Bessel routines combine
 * power series, an asymptotic form for large x, and recurrences up from orders 0 and 1. The class
 * holds no mutable state.
 */
using System;
using System.Collections.Generic;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Special functions and distributions behind the statistical and engineering functions.
    /// </summary>
    internal static class StatHelper
    {
        /// <summary>
        /// These are the coefficients of the series that GammaLn sums; the 7.5 offset in GammaLn is
        /// used together with them.
        /// </summary>
        private static readonly double[] lanczos =
        {
            0.99999999999980993, 676.5203681218851, -1259.1392167224028, 771.32342877765313,
            -176.61502916214059, 12.507343278686905, -0.13857109526572012, 9.9843695780195716e-6,
            1.5056327351493116e-7
        };

        /// <summary>
        /// GammaLn returns ln|Γ(x)|. Inputs below 0.5 go through the reflection formula, so the
        /// series below only ever sees x of at least 0.5.
        /// </summary>
        internal static double GammaLn(double x)
        {
            if (x < 0.5)
            {
                // Math.Abs keeps the logarithm defined where sin(πx) is negative, that is, for
                // negative non-integer x.
                return Math.Log(Math.PI / Math.Abs(Math.Sin(Math.PI * x))) - GammaLn(1.0 - x);
            }
            x -= 1.0;
            double a = lanczos[0];
            double t = x + 7.5;
            for (int i = 1; i < 9; i++)
            {
                a += lanczos[i] / (x + i);
            }
            return 0.5 * Math.Log(2 * Math.PI) + (x + 0.5) * Math.Log(t) - t + Math.Log(a);
        }

        internal static double Gamma(double x)
        {
            // Positive integers below 171 take the exact product (x-1)!. For example, Gamma(5) =
            // Factorial(4) = 24.
            if (x == Math.Floor(x) && x > 0 && x < 171)
            {
                return Factorial((int)x - 1);
            }
            if (x < 0.5)
            {
                // Reflection, Γ(x) = π / (sin(πx) Γ(1-x)), keeps the sign that exp(GammaLn) would
                // lose for negative x.
                return Math.PI / (Math.Sin(Math.PI * x) * Gamma(1.0 - x));
            }
            return Math.Exp(GammaLn(x));
        }

        /// <summary>
        /// Factorial returns 1 for n of 1 or less, 0 included, because the loop then never runs.
        /// </summary>
        internal static double Factorial(int n)
        {
            double f = 1.0;
            for (int i = 2; i <= n; i++)
            {
                f *= i;
            }
            return f;
        }

        /// <summary>
        /// Combin returns 0 for k outside 0 to n.
        /// </summary>
        internal static double Combin(double n, double k)
        {
            if (k < 0 || k > n)
            {
                return 0.0;
            }
            // Using the smaller of k and n - k keeps the loop short.
            k = Math.Min(k, n - k);
            double r = 1.0;
            for (int i = 1; i <= k; i++)
            {
                // Multiplying before dividing keeps each partial r equal to C(n-k+i, i). For C(5,
                // 2): r goes 4, then 10.
                r = r * (n - k + i) / i;
            }
            // Rounding removes the floating-point drift of the running quotient, so integer inputs
            // give whole numbers.
            return Math.Round(r);
        }

        /// <summary>
        /// The regularized lower incomplete gamma function P(a, x).
        /// </summary>
        internal static double GammaP(double a, double x)
        {
            if (x <= 0)
            {
                return 0.0;
            }
            // The series converges quickly for x < a + 1; otherwise the complement from the
            // continued fraction is used.
            if (x < a + 1)
            {
                double sum = 1.0 / a;
                double term = sum;
                for (int n = 1; n < 1000; n++)
                {
                    term *= x / (a + n);
                    sum += term;
                    // The loop stops once a term no longer changes the sum at double precision, or
                    // after 1000 terms.
                    if (Math.Abs(term) < Math.Abs(sum) * 1e-16)
                    {
                        break;
                    }
                }
                return sum * Math.Exp(-x + a * Math.Log(x) - GammaLn(a));
            }
            return 1.0 - GammaQContinuedFraction(a, x);
        }

        /// <summary>
        /// GammaQContinuedFraction evaluates Q(a, x) = 1 - P(a, x) with the modified Lentz method.
        /// tiny stands in for any near-zero denominator so that no division by zero occurs.
        /// </summary>
        private static double GammaQContinuedFraction(double a, double x)
        {
            const double tiny = 1e-300;
            double b = x + 1 - a;
            double c = 1 / tiny;
            double d = 1 / b;
            double h = d;
            for (int i = 1; i < 1000; i++)
            {
                double an = -i * (i - a);
                b += 2;
                d = an * d + b;
                if (Math.Abs(d) < tiny)
                {
                    d = tiny;
                }
                c = b + an / c;
                if (Math.Abs(c) < tiny)
                {
                    c = tiny;
                }
                d = 1 / d;
                double delta = d * c;
                h *= delta;
                if (Math.Abs(delta - 1) < 1e-16)
                {
                    break;
                }
            }
            // The exponent evaluates x^a e^(-x) / Γ(a) in log space, which avoids overflow in the
            // separate factors.
            return Math.Exp(-x + a * Math.Log(x) - GammaLn(a)) * h;
        }

        /// <summary>
        /// The regularized incomplete beta function I_x(a, b).
        /// </summary>
        internal static double BetaI(double x, double a, double b)
        {
            if (x <= 0)
            {
                return 0.0;
            }
            if (x >= 1)
            {
                return 1.0;
            }
            // front is x^a (1-x)^b / B(a, b), computed through GammaLn so that it does not
            // overflow.
            double front = Math.Exp(GammaLn(a + b) - GammaLn(a) - GammaLn(b) + a * Math.Log(x) + b * Math.Log(1 - x));
            // Below (a+1)/(a+b+2) the fraction converges directly; above it, the symmetry I_x(a,b)
            // = 1 - I_(1-x)(b,a) is used instead.
            if (x < (a + 1) / (a + b + 2))
            {
                return front * BetaContinuedFraction(x, a, b) / a;
            }
            return 1.0 - front * BetaContinuedFraction(1 - x, b, a) / b;
        }

        /// <summary>
        /// BetaContinuedFraction evaluates the continued fraction for I_x(a, b) by the Lentz
        /// method. Each loop pass applies two partial numerators: first the even step, then the odd
        /// step.
        /// </summary>
        private static double BetaContinuedFraction(double x, double a, double b)
        {
            const double tiny = 1e-300;
            double qab = a + b;
            double qap = a + 1;
            double qam = a - 1;
            double c = 1;
            double d = 1 - qab * x / qap;
            if (Math.Abs(d) < tiny)
            {
                d = tiny;
            }
            d = 1 / d;
            double h = d;
            for (int m = 1; m < 1000; m++)
            {
                int m2 = 2 * m;
                double aa = m * (b - m) * x / ((qam + m2) * (a + m2));
                d = 1 + aa * d;
                if (Math.Abs(d) < tiny)
                {
                    d = tiny;
                }
                c = 1 + aa / c;
                if (Math.Abs(c) < tiny)
                {
                    c = tiny;
                }
                d = 1 / d;
                h *= d * c;
                aa = -(a + m) * (qab + m) * x / ((a + m2) * (qap + m2));
                d = 1 + aa * d;
                if (Math.Abs(d) < tiny)
                {
                    d = tiny;
                }
                c = 1 + aa / c;
                if (Math.Abs(c) < tiny)
                {
                    c = tiny;
                }
                d = 1 / d;
                double delta = d * c;
                h *= delta;
                // The loop stops when one pass changes h by a factor within 1e-16 of 1, or after
                // 999 passes.
                if (Math.Abs(delta - 1) < 1e-16)
                {
                    break;
                }
            }
            return h;
        }

        internal static double Erf(double x)
        {
            // This relies on erf(x) = P(1/2, x²). P depends only on x², so the sign is restored
            // afterwards: erf is odd.
            double p = GammaP(0.5, x * x);
            return x < 0 ? -p : p;
        }

        internal static double Erfc(double x)
        {
            // For x below 0.5, 1 - Erf is accurate. Above it, the continued fraction gives erfc
            // directly, avoiding the cancellation in 1 minus a value near 1.
            if (x < 0.5)
            {
                return 1.0 - Erf(x);
            }
            return GammaQContinuedFraction(0.5, x * x);
        }

        internal static double NormSDist(double z)
        {
            // Φ(z) = erfc(-z/√2) / 2. For z = 0, Erfc(0) = 1 - Erf(0) = 1, which gives 0.5.
            return 0.5 * Erfc(-z / Math.Sqrt(2.0));
        }

        internal static double NormDensity(double z)
        {
            return Math.Exp(-z * z / 2.0) / Math.Sqrt(2.0 * Math.PI);
        }

        /// <summary>
        /// The inverse of the standard normal distribution, by a rational approximation refined
        /// with one Newton step; p must lie strictly between 0 and 1.
        /// </summary>
        internal static double NormSInv(double p)
        {
            double[] a = { -3.969683028665376e+01, 2.209460984245205e+02, -2.759285104469687e+02, 1.383577518672690e+02, -3.066479806614716e+01, 2.506628277459239e+00 };
            double[] b = { -5.447609879822406e+01, 1.615858368580409e+02, -1.556989798598866e+02, 6.680131188771972e+01, -1.328068155288572e+01 };
            double[] c = { -7.784894002430293e-03, -3.223964580411365e-01, -2.400758277161838e+00, -2.549732539343734e+00, 4.374664141464968e+00, 2.938163982698783e+00 };
            double[] d = { 7.784695709041462e-03, 3.224671290700398e-01, 2.445134137142996e+00, 3.754408661907416e+00 };
            double q, r, x;
            // Values of p below 0.02425 use the lower-tail formula in q = sqrt(-2 ln p).
            if (p < 0.02425)
            {
                q = Math.Sqrt(-2 * Math.Log(p));
                x = (((((c[0] * q + c[1]) * q + c[2]) * q + c[3]) * q + c[4]) * q + c[5]) / ((((d[0] * q + d[1]) * q + d[2]) * q + d[3]) * q + 1);
            }
            else if (p > 1 - 0.02425)
            {
                q = Math.Sqrt(-2 * Math.Log(1 - p));
                x = -(((((c[0] * q + c[1]) * q + c[2]) * q + c[3]) * q + c[4]) * q + c[5]) / ((((d[0] * q + d[1]) * q + d[2]) * q + d[3]) * q + 1);
            }
            else
            {
                // The central region uses a rational function in q = p - 0.5, which is odd in q,
                // so p = 0.5 gives x = 0.
                q = p - 0.5;
                r = q * q;
                x = (((((a[0] * r + a[1]) * r + a[2]) * r + a[3]) * r + a[4]) * r + a[5]) * q / (((((b[0] * r + b[1]) * r + b[2]) * r + b[3]) * r + b[4]) * r + 1);
            }
            // e is the cdf error of the first estimate, and u is that error divided by the normal
            // density at x. The final line corrects x using u.
            double e = NormSDist(x) - p;
            double u = e * Math.Sqrt(2 * Math.PI) * Math.Exp(x * x / 2);
            return x - u / (1 + x * u / 2);
        }

        /// <summary>
        /// P(T &lt;= t) for Student's t distribution with df degrees of freedom.
        /// </summary>
        internal static double TCdf(double t, double df)
        {
            // I_(df/(df+t²))(df/2, 1/2) is the two-tailed probability P(|T| > |t|). Half of it is
            // one tail. For t = 0, ib = 1, which gives 0.5.
            double ib = BetaI(df / (df + t * t), df / 2, 0.5);
            return t >= 0 ? 1 - 0.5 * ib : 0.5 * ib;
        }

        internal static double ChiCdf(double x, double df)
        {
            // The chi-square cdf is P(df/2, x/2). Non-positive x gives 0 through GammaP's own
            // check.
            return GammaP(df / 2, x / 2);
        }

        internal static double FCdf(double x, double df1, double df2)
        {
            if (x <= 0)
            {
                return 0.0;
            }
            // The F cdf maps x onto the beta argument df1·x / (df1·x + df2).
            return BetaI(df1 * x / (df1 * x + df2), df1 / 2, df2 / 2);
        }

        /// <summary>
        /// Solves cdf(x) = p for x by bisection on an increasing cdf, widening the upper bound as
        /// needed. Gives NaN when no solution is found.
        /// </summary>
        internal static double Inverse(Func<double, double> cdf, double p, double low, double high)
        {
            // The bracket [low, high] is doubled until cdf(high) reaches p, for up to 200 steps.
            // low moves to the old high, which is known to lie below the target. Doubling only
            // widens the bracket when high is positive.
            for (int i = 0; i < 200 && cdf(high) < p; i++)
            {
                low = high;
                high *= 2;
            }
            if (cdf(high) < p)
            {
                return double.NaN;
            }
            // Bisection keeps cdf(low) < p ≤ cdf(high). It stops when the width falls under 1e-15,
            // relative to the midpoint once its magnitude exceeds 1, or after 300 halvings.
            for (int i = 0; i < 300; i++)
            {
                double mid = (low + high) / 2;
                if (cdf(mid) < p)
                {
                    low = mid;
                }
                else
                {
                    high = mid;
                }
                if (high - low <= 1e-15 * Math.Max(1.0, Math.Abs(mid)))
                {
                    break;
                }
            }
            return (low + high) / 2;
        }

        internal static double Mean(List<double> values)
        {
            double sum = 0.0;
            foreach (double v in values)
            {
                sum += v;
            }
            // An empty list gives 0 / 0, which is NaN.
            return sum / values.Count;
        }

        /// <summary>
        /// The sum of squared deviations from the mean.
        /// </summary>
        internal static double DevSq(List<double> values)
        {
            double mean = Mean(values);
            double sum = 0.0;
            foreach (double v in values)
            {
                sum += (v - mean) * (v - mean);
            }
            return sum;
        }

        /// <summary>
        /// The variance of the values: of a sample (divided by n - 1) or of the whole population.
        /// Too few values give #DIV/0!.
        /// </summary>
        internal static object Variance(List<double> values, bool sample)
        {
            // n is the divisor: count - 1 for a sample and count for a population. For a one-value
            // sample it is 0, which gives #DIV/0!.
            int n = values.Count - (sample ? 1 : 0);
            if (n <= 0)
            {
                return CalcError.DivideByZero;
            }
            return DevSq(values) / n;
        }

        internal static object StDev(List<double> values, bool sample)
        {
            object v = Variance(values, sample);
            // A CalcError from Variance is passed through unchanged; only a double result is
            // square-rooted.
            return v is double ? Math.Sqrt((double)v) : v;
        }

        /// <summary>
        /// The k-th percentile (0..1) by linear interpolation between the sorted values.
        /// </summary>
        internal static double Percentile(List<double> values, double k)
        {
            // Percentile works on a sorted copy, so the caller's list keeps its order.
            List<double> sorted = new List<double>(values);
            sorted.Sort();
            // Worked example: for 1, 2, 3, 4 and k = 0.5, pos = 1.5 and i = 1, which gives 2 + 0.5
            // × (3 - 2) = 2.5.
            double pos = k * (sorted.Count - 1);
            int i = (int)Math.Floor(pos);
            // With k = 1, pos lands on the last index, and there is no next value to interpolate
            // towards.
            if (i >= sorted.Count - 1)
            {
                return sorted[sorted.Count - 1];
            }
            return sorted[i] + (pos - i) * (sorted[i + 1] - sorted[i]);
        }

        /// <summary>
        /// The modified Bessel function I_n(x), by its power series.
        /// </summary>
        internal static double BesselI(double x, int n)
        {
            // The first term is (x/2)^n / n!. Each later term is the previous one times (x²/4) /
            // (k(k+n)).
            double term = Math.Pow(x / 2, n) / Factorial(n);
            double sum = term;
            for (int k = 1; k < 500; k++)
            {
                term *= (x * x / 4) / (k * (double)(k + n));
                sum += term;
                // The loop stops once a term is below 1e-17 of the sum, or after 499 terms.
                if (Math.Abs(term) < 1e-17 * Math.Abs(sum))
                {
                    break;
                }
            }
            return sum;
        }

        /// <summary>
        /// The Bessel function J_n(x), by its power series for moderate x and by the asymptotic
        /// form for large x.
        /// </summary>
        internal static double BesselJ(double x, int n)
        {
            // Beyond 25 + n²/2 the alternating series would lose precision to cancellation, so
            // Hankel's form is used instead.
            if (Math.Abs(x) > 25 + n * n / 2.0)
            {
                return Asymptotic(x, n, false);
            }
            double term = Math.Pow(x / 2, n) / Factorial(n);
            double sum = term;
            for (int k = 1; k < 500; k++)
            {
                // The negated ratio makes the series alternate. This is the only difference from
                // BesselI's series.
                term *= -(x * x / 4) / (k * (double)(k + n));
                sum += term;
                // Requiring k > x ensures the stop happens only once the terms have passed their
                // peak, not on an early small term.
                if (Math.Abs(term) < 1e-17 * Math.Max(1e-300, Math.Abs(sum)) && k > x)
                {
                    break;
                }
            }
            return sum;
        }

        /// <summary>
        /// Hankel's asymptotic form of J_n(x) or Y_n(x) for large x, to the third term.
        /// </summary>
        private static double Asymptotic(double x, int n, bool y)
        {
            // mu = 4n² and z = 8x are the quantities from which the p and q correction terms are
            // built.
            double mu = 4.0 * n * n;
            double z = 8 * x;
            double p = 1 - (mu - 1) * (mu - 9) / (2 * z * z);
            double q = (mu - 1) / z - (mu - 1) * (mu - 9) * (mu - 25) / (6 * z * z * z);
            // w is the phase x - (n/2 + 1/4)π, shared by J and Y.
            double w = x - (n / 2.0 + 0.25) * Math.PI;
            double f = Math.Sqrt(2 / (Math.PI * x));
            // The flag y picks the Y combination, sine-led, instead of the J combination,
            // cosine-led, of the same amplitude and phase.
            return y ? f * (p * Math.Sin(w) + q * Math.Cos(w)) : f * (p * Math.Cos(w) - q * Math.Sin(w));
        }

        private const double EulerGamma = 0.57721566490153286;

        /// <summary>
        /// The Bessel function Y_n(x) for x &gt; 0: Y0 and Y1 from their series, higher orders by
        /// the upward recurrence.
        /// </summary>
        internal static double BesselY(double x, int n)
        {
            double y0 = BesselY0(x);
            if (n == 0)
            {
                return y0;
            }
            double y1 = BesselY1(x);
            for (int k = 1; k < n; k++)
            {
                // The upward recurrence is Y_(k+1) = (2k/x) Y_k - Y_(k-1). For n = 2, a single
                // pass turns Y0 and Y1 into Y2.
                double y2 = 2 * k / x * y1 - y0;
                y0 = y1;
                y1 = y2;
            }
            return y1;
        }

        private static double BesselY0(double x)
        {
            // Above 25 the asymptotic form replaces the series.
            if (x > 25)
            {
                return Asymptotic(x, 0, true);
            }
            double sum = 0.0;
            double term = 1.0;
            double h = 0.0;
            // A fixed 299 terms of (-x²/4)^k / (k!)² · H_k are summed, where H_k is the k-th
            // harmonic number. There is no early stop.
            for (int k = 1; k < 300; k++)
            {
                term *= -(x * x / 4) / ((double)k * k);
                h += 1.0 / k;
                sum += term * h;
            }
            // The logarithmic part multiplies J0, so this depends on BesselJ(x, 0) for the same x.
            return 2 / Math.PI * ((Math.Log(x / 2) + EulerGamma) * BesselJ(x, 0) - sum);
        }

        private static double BesselY1(double x)
        {
            if (x > 25)
            {
                return Asymptotic(x, 1, true);
            }
            double sum = 0.0;
            double term = x / 2;
            double hk = 0.0;
            double hk1 = 1.0;
            // The k = 0 term is added before the loop, with the harmonic sums H_0 = 0 and H_1 = 1.
            sum += term * (hk + hk1);
            for (int k = 1; k < 300; k++)
            {
                term *= -(x * x / 4) / (k * (double)(k + 1));
                hk += 1.0 / k;
                hk1 += 1.0 / (k + 1);
                sum += term * (hk + hk1);
            }
            return 2 / Math.PI * (Math.Log(x / 2) + EulerGamma) * BesselJ(x, 1) - 2 / (Math.PI * x) - sum / Math.PI;
        }

        /// <summary>
        /// The modified Bessel function K_n(x) for x &gt; 0: K0 and K1 from their series (or the
        /// asymptotic form for large x), higher orders by the upward recurrence.
        /// </summary>
        internal static double BesselK(double x, int n)
        {
            double k0 = BesselK0(x);
            if (n == 0)
            {
                return k0;
            }
            double k1 = BesselK1(x);
            for (int k = 1; k < n; k++)
            {
                // The recurrence for K has a plus sign, K_(k+1) = (2k/x) K_k + K_(k-1), unlike the
                // minus sign in BesselY's.
                double k2 = 2 * k / x * k1 + k0;
                k0 = k1;
                k1 = k2;
            }
            return k1;
        }

        private static double BesselK0(double x)
        {
            // Above 15, the exponentially decaying asymptotic form with two correction terms
            // replaces the series.
            if (x > 15)
            {
                return Math.Sqrt(Math.PI / (2 * x)) * Math.Exp(-x) * (1 - 1 / (8 * x) + 9 / (128 * x * x));
            }
            double sum = 0.0;
            double term = 1.0;
            double h = 0.0;
            for (int k = 1; k < 300; k++)
            {
                // These are the same harmonic-weighted terms as in BesselY0, but without the
                // alternating sign.
                term *= (x * x / 4) / ((double)k * k);
                h += 1.0 / k;
                sum += term * h;
            }
            return -(Math.Log(x / 2) + EulerGamma) * BesselI(x, 0) + sum;
        }

        private static double BesselK1(double x)
        {
            if (x > 15)
            {
                // K1's asymptotic corrections have the signs +3/(8x) and -15/(128x²), where K0's
                // have -1/(8x) and +9/(128x²).
                return Math.Sqrt(Math.PI / (2 * x)) * Math.Exp(-x) * (1 + 3 / (8 * x) - 15 / (128 * x * x));
            }
            double sum = 0.0;
            double term = x / 2;
            double hk = 0.0;
            double hk1 = 1.0;
            // As in BesselY1, the k = 0 term is added first, with H_0 = 0 and H_1 = 1.
            sum += term * (hk + hk1);
            for (int k = 1; k < 300; k++)
            {
                term *= (x * x / 4) / (k * (double)(k + 1));
                hk += 1.0 / k;
                hk1 += 1.0 / (k + 1);
                sum += term * (hk + hk1);
            }
            return 1 / x + (Math.Log(x / 2) + EulerGamma) * BesselI(x, 1) - sum / 2;
        }
    }
}
