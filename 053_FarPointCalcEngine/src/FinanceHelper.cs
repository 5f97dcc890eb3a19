/*
 * Holds static, stateless time-value-of-money and bond arithmetic. Fv, Pv and Pmt each solve one
 * annuity equation for a different unknown, and Ipmt builds on Pmt and Fv. Solve finds a root for
 * whatever function its caller passes. Price and Duration discount a bond's remaining coupons
 * using day counts taken from DateHelper.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// The annuity and bond formulas behind the financial functions. Payments made are negative,
    /// money received positive; type 1 means payments at the start of each period.
    /// </summary>
    internal static class FinanceHelper
    {
        internal static double Fv(double rate, double nper, double pmt, double pv, double type)
        {
            // A zero rate would divide by zero below, so the plain sum is used instead: Fv(0, 10,
            // -100, 0, 0) is -(0 + -1000) = 1000.
            if (rate == 0)
            {
                return -(pv + pmt * nper);
            }
            double f = Math.Pow(1 + rate, nper);
            // The factor (1 + rate*type) grows each payment by one more period when type is 1.
            // With rate 0.1, nper 2, pmt -100, pv 0 and type 0, f is 1.21, giving -(-100*0.21/0.1)
            // = 210.
            return -(pv * f + pmt * (1 + rate * type) * (f - 1) / rate);
        }

        internal static double Pv(double rate, double nper, double pmt, double fv, double type)
        {
            if (rate == 0)
            {
                return -(fv + pmt * nper);
            }
            double f = Math.Pow(1 + rate, nper);
            return -(fv + pmt * (1 + rate * type) * (f - 1) / rate) / f;
        }

        internal static double Pmt(double rate, double nper, double pv, double fv, double type)
        {
            if (rate == 0)
            {
                return -(pv + fv) / nper;
            }
            double f = Math.Pow(1 + rate, nper);
            return -(pv * f + fv) * rate / ((1 + rate * type) * (f - 1));
        }

        /// <summary>
        /// The interest part of the payment of period per (1 is the first).
        /// </summary>
        internal static double Ipmt(double rate, double per, double nper, double pv, double fv, double type)
        {
            double pmt = Pmt(rate, nper, pv, fv, type);
            // A payment at the start of the first period comes before any interest has accrued, so
            // its interest part is 0.
            if (per == 1 && type == 1)
            {
                return 0;
            }
            // This is the balance after per-1 payments, in the same sign convention. With rate
            // 0.1, pv 1000, per 1 and type 0 it is Fv over 0 periods = -1000, so the interest is
            // -100.
            double balance = Fv(rate, per - 1, pmt, pv, type);
            double interest = balance * rate;
            return type == 1 ? interest / (1 + rate) : interest;
        }

        /// <summary>
        /// Solves f(x) = 0 by Newton's method from a guess, with a numeric derivative; NaN when it
        /// does not converge.
        /// </summary>
        internal static double Solve(Func<double, double> f, double guess)
        {
            double x = guess;
            for (int i = 0; i < 200; i++)
            {
                double y = f(x);
                if (Math.Abs(y) < 1e-10)
                {
                    return x;
                }
                // The difference step scales with x but never drops below 1e-7, so a guess of 0
                // still gets a usable slope.
                double h = Math.Max(1e-7, Math.Abs(x) * 1e-7);
                double d = (f(x + h) - y) / h;
                // A flat or undefined slope makes a Newton step impossible, so the search gives
                // NaN instead of dividing by zero.
                if (d == 0 || double.IsNaN(d))
                {
                    return double.NaN;
                }
                double next = x - y / d;
                if (double.IsNaN(next) || double.IsInfinity(next))
                {
                    return double.NaN;
                }
                // The search also stops when the step falls below 1e-12 relative to x (absolute
                // when |x| < 1), even if f(x) has not reached 1e-10.
                if (Math.Abs(next - x) < 1e-12 * Math.Max(1, Math.Abs(x)))
                {
                    return next;
                }
                x = next;
            }
            return double.NaN;
        }

        /// <summary>
        /// The price per 100 face value of a bond paying a yearly coupon rate in frequency parts,
        /// at yield yld (the PRICE formula).
        /// </summary>
        internal static double Price(DateTime settlement, DateTime maturity, double rate, double yld, double redemption, int frequency, int basis)
        {
            double e = DateHelper.CouponDays(settlement, maturity, frequency, basis);
            DateTime previous = DateHelper.PreviousCoupon(settlement, maturity, frequency);
            DateTime next = DateHelper.NextCoupon(settlement, maturity, frequency);
            double a = DateHelper.Days(previous, settlement, basis);
            // For bases 0 and 4, dsc is derived from e and a so the three counts add up within one
            // period. Other bases count actual days from settlement to the next coupon.
            double dsc = basis == 0 || basis == 4 ? e - a : (next - settlement).TotalDays;
            int n = DateHelper.CouponCount(settlement, maturity, frequency);
            double coupon = 100 * rate / frequency;
            double y = 1 + yld / frequency;
            // With one coupon left, the bond is discounted with simple interest over the fraction
            // t = dsc/e of a period.
            if (n == 1)
            {
                double t = dsc / e;
                return (redemption + coupon) / (1 + t * yld / frequency) - coupon * a / e;
            }
            // Each cash flow is discounted by k-1 whole periods plus the fraction dsc/e. The
            // redemption shares the last coupon's exponent, n-1+dsc/e.
            double price = redemption / Math.Pow(y, n - 1 + dsc / e);
            for (int k = 1; k <= n; k++)
            {
                price += coupon / Math.Pow(y, k - 1 + dsc / e);
            }
            // Subtracting coupon*a/e removes the interest accrued since the previous coupon.
            return price - coupon * a / e;
        }

        /// <summary>
        /// Macaulay duration of a bond, in years.
        /// </summary>
        internal static double Duration(DateTime settlement, DateTime maturity, double coupon, double yld, int frequency, int basis)
        {
            double e = DateHelper.CouponDays(settlement, maturity, frequency, basis);
            DateTime previous = DateHelper.PreviousCoupon(settlement, maturity, frequency);
            DateTime next = DateHelper.NextCoupon(settlement, maturity, frequency);
            double dsc = basis == 0 || basis == 4 ? e - DateHelper.Days(previous, settlement, basis) : (next - settlement).TotalDays;
            int n = DateHelper.CouponCount(settlement, maturity, frequency);
            double c = 100 * coupon / frequency;
            double y = 1 + yld / frequency;
            double weighted = 0, total = 0;
            for (int k = 1; k <= n; k++)
            {
                double t = k - 1 + dsc / e;
                double cash = c + (k == n ? 100 : 0);
                double pv = cash / Math.Pow(y, t);
                weighted += t * pv;
                total += pv;
            }
            // The loop adds the 100 face value only to the last cash flow. t counts coupon
            // periods, so dividing the value-weighted mean of t by frequency gives years: a mean
            // of 4 periods at frequency 2 is 2 years.
            return weighted / total / frequency;
        }
    }
}
