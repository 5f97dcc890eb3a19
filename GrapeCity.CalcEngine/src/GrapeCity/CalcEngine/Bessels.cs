/*
 * Y and K take orders 0 and 1 from the private approximations below and step up to order n by
 * recurrence, so the cost grows linearly with n. J0, J1, Y0 and Y1 switch at x = 8 from rational
 * fits to Large. J0 and J1 are called only for the ln x terms of Y0 and Y1. K0 and K1 switch at x
 * = 2 and use I0 and I1 for their logarithm term. Nothing is cached.
 */
using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// The Bessel functions Yn(x) and Kn(x) for x &gt; 0 and n &gt;= 0: orders 0 and 1 by the classic rational and polynomial
    /// approximations (J and Y as in Numerical Recipes, I and K from Abramowitz and Stegun 9.8), higher orders by the upward recurrences.
    /// </summary>
    internal static class Bessels
    {
        /// <summary>Yn(x), the Bessel function of the second kind (Weber).</summary>
        internal static double Y(double x, int n)
        {
            // Y0 and Y1 seed the recurrence and are both computed even for n = 0; n = 1 skips the
            // loop and returns Y1.
            double previous = Y0(x), y = Y1(x);
            if (n == 0) return previous;
            for (int j = 1; j < n; j++)
            {
                // Y(j+1) = 2j/x·Y(j) − Y(j−1); for n = 2 one pass gives 2/x·Y1 − Y0.
                double next = 2 * j / x * y - previous;
                previous = y;
                y = next;
            }
            return y;
        }

        /// <summary>Kn(x), the modified Bessel function of the second kind.</summary>
        internal static double K(double x, int n)
        {
            double previous = K0(x), k = K1(x);
            if (n == 0) return previous;
            for (int j = 1; j < n; j++)
            {
                // K(j+1) = K(j−1) + 2j/x·K(j); the plus sign is what differs from the Y
                // recurrence.
                double next = previous + 2 * j / x * k;
                previous = k;
                k = next;
            }
            return k;
        }

        private static double J0(double x)
        {
            if (x < 8)
            {
                // Below 8, a ratio of two polynomials in x², nested in Horner form, gives J0
                // directly.
                double y = x * x;
                return (57568490574.0 + y * (-13362590354.0 + y * (651619640.7 + y * (-11214424.18 + y * (77392.33017 + y * -184.9052456)))))
                     / (57568490411.0 + y * (1029532985.0 + y * (9494680.718 + y * (59272.64853 + y * (267.8532712 + y)))));
            }
            // From 8 on, J0 comes from Large with the order-0 shift and coefficient arrays.
            return Large(x, 0.785398164, P0, Q0, false);
        }

        private static double J1(double x)
        {
            if (x < 8)
            {
                double y = x * x;
                return x * (72362614232.0 + y * (-7895059235.0 + y * (242396853.1 + y * (-2972611.439 + y * (15704.48260 + y * -30.16036606)))))
                     / (144725228442.0 + y * (2300535178.0 + y * (18583304.74 + y * (99447.43394 + y * (376.9991397 + y)))));
            }
            return Large(x, 2.356194491, P1, Q1, false);
        }

        private static double Y0(double x)
        {
            if (x < 8)
            {
                double y = x * x;
                // The rational part plus a J0(x)·ln x term; the logarithm needs x > 0, and x = 0
                // gives minus infinity.
                return (-2957821389.0 + y * (7062834065.0 + y * (-512359803.6 + y * (10879881.29 + y * (-86327.92757 + y * 228.4622733)))))
                     / (40076544269.0 + y * (745249964.8 + y * (7189466.438 + y * (47447.26470 + y * (226.1030244 + y)))))
                     + 0.636619772 * J0(x) * Math.Log(x);
            }
            return Large(x, 0.785398164, P0, Q0, true);
        }

        private static double Y1(double x)
        {
            if (x < 8)
            {
                double y = x * x;
                // Like Y0, but the logarithm term also subtracts 1/x.
                return x * (-0.4900604943e13 + y * (0.1275274390e13 + y * (-0.5153438139e11 + y * (0.7349264551e9 + y * (-0.4237922726e7 + y * 0.8511937935e4)))))
                     / (0.2499580570e14 + y * (0.4244419664e12 + y * (0.3733650367e10 + y * (0.2245904002e8 + y * (0.1020426050e6 + y * (0.3549632885e3 + y))))))
                     + 0.636619772 * (J1(x) * Math.Log(x) - 1 / x);
            }
            return Large(x, 2.356194491, P1, Q1, true);
        }

        /// <summary>
        /// Each array lists coefficients from the constant term up, as Polynomial expects.
        /// </summary>
        private static readonly double[] P0 = { 1.0, -0.1098628627e-2, 0.2734510407e-4, -0.2073370639e-5, 0.2093887211e-6 };
        private static readonly double[] Q0 = { -0.1562499995e-1, 0.1430488765e-3, -0.6911147651e-5, 0.7621095161e-6, -0.934945152e-7 };
        private static readonly double[] P1 = { 1.0, 0.183105e-2, -0.3516396496e-4, 0.2457520174e-5, -0.240337019e-6 };
        private static readonly double[] Q1 = { 0.04687499995, -0.2002690873e-3, 0.8449199096e-5, -0.88228987e-6, 0.105787412e-6 };

        /// <summary>J (or Y when <paramref name="second"/>) of order 0 or 1 for x &gt;= 8, from its amplitude and phase series in 8/x.</summary>
        private static double Large(double x, double shift, double[] p, double[] q, bool second)
        {
            // The series run in z = 8/x, so z is 1 at x = 8 and shrinks as x grows.
            double z = 8 / x, y = z * z, phase = x - shift;
            double pp = Polynomial(p, y), qq = Polynomial(q, y);
            double amplitude = Math.Sqrt(0.636619772 / x);
            // One P and Q pair gives J or Y: J takes cos·P − z·sin·Q and Y takes sin·P + z·cos·Q,
            // both scaled by the amplitude.
            return second ? amplitude * (Math.Sin(phase) * pp + z * Math.Cos(phase) * qq)
                          : amplitude * (Math.Cos(phase) * pp - z * Math.Sin(phase) * qq);
        }

        private static double Polynomial(double[] c, double y)
        {
            double sum = 0;
            // Horner's rule from the last coefficient down: for c = {a, b, d} the sum is (d·y +
            // b)·y + a.
            for (int i = c.Length - 1; i >= 0; i--) sum = sum * y + c[i];
            return sum;
        }

        private static double I0(double x)
        {
            if (x < 3.75)
            {
                double y = x / 3.75 * (x / 3.75);
                return 1.0 + y * (3.5156229 + y * (3.0899424 + y * (1.2067492 + y * (0.2659732 + y * (0.360768e-1 + y * 0.45813e-2)))));
            }
            // Above 3.75, the growth e^x/√x is factored out and the rest is a polynomial in t =
            // 3.75/x.
            double t = 3.75 / x;
            return Math.Exp(x) / Math.Sqrt(x) * (0.39894228 + t * (0.1328592e-1 + t * (0.225319e-2 + t * (-0.157565e-2 + t * (0.916281e-2
                 + t * (-0.2057706e-1 + t * (0.2635537e-1 + t * (-0.1647633e-1 + t * 0.392377e-2))))))));
        }

        private static double I1(double x)
        {
            if (x < 3.75)
            {
                double y = x / 3.75 * (x / 3.75);
                return x * (0.5 + y * (0.87890594 + y * (0.51498869 + y * (0.15084934 + y * (0.2658733e-1 + y * (0.301532e-2 + y * 0.32411e-3))))));
            }
            double t = 3.75 / x;
            // The last four terms of the large-x series for I1, split off only to shorten the next
            // line.
            double tail = 0.2282967e-1 + t * (-0.2895312e-1 + t * (0.1787654e-1 - t * 0.420059e-2));
            return Math.Exp(x) / Math.Sqrt(x) * (0.39894228 + t * (-0.3988024e-1 + t * (-0.362018e-2 + t * (0.163801e-2 + t * (-0.1031555e-1 + t * tail)))));
        }

        private static double K0(double x)
        {
            if (x <= 2)
            {
                // Up to 2, K0 is −ln(x/2)·I0(x) plus a polynomial in x²/4; x = 0 makes the
                // logarithm infinite.
                double y = x * x / 4;
                return -Math.Log(x / 2) * I0(x) + (-0.57721566 + y * (0.42278420 + y * (0.23069756 + y * (0.3488590e-1 + y * (0.262698e-2 + y * (0.10750e-3 + y * 0.74e-5))))));
            }
            // Past 2, the decay e^−x/√x is factored out, leaving a polynomial in 2/x.
            double t = 2 / x;
            return Math.Exp(-x) / Math.Sqrt(x) * (1.25331414 + t * (-0.7832358e-1 + t * (0.2189568e-1 + t * (-0.1062446e-1 + t * (0.587872e-2 + t * (-0.251540e-2 + t * 0.53208e-3))))));
        }

        private static double K1(double x)
        {
            if (x <= 2)
            {
                double y = x * x / 4;
                // For small x, K1 is ln(x/2)·I1(x) plus 1/x times a polynomial in x²/4.
                return Math.Log(x / 2) * I1(x) + 1 / x * (1.0 + y * (0.15443144 + y * (-0.67278579 + y * (-0.18156897 + y * (-0.1919402e-1 + y * (-0.110404e-2 + y * -0.4686e-4))))));
            }
            double t = 2 / x;
            return Math.Exp(-x) / Math.Sqrt(x) * (1.25331414 + t * (0.23498619 + t * (-0.3655620e-1 + t * (0.1504268e-1 + t * (-0.780353e-2 + t * (0.325614e-2 + t * -0.68245e-3))))));
        }
    }
}
