/*
 * Implements AMORDEGRC. It reads cost, the purchase and first-period dates, salvage, period, rate
 * and basis, then computes a prorated first-period charge. From there it walks period by period,
 * reducing the remaining value with a degressive rate until it reaches the requested period. The
 * coefficient applied to the rate is chosen from the asset life, 1/rate.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the degressive depreciation of an asset for an accounting period, with a coefficient by its life.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Amordegrc")]
    public class AmordegrcFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "AMORDEGRC";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 6;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 7;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Only basis (index 6) may be missing.
            return argument == 6;
        }

        public override object Evaluate(object[] args)
        {
            // v[1] and v[2] are not used; the two dates are read from args[1] and args[2] below.
            double[] v = { 0, 0, 0, 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            double cost = v[0], salvage = v[3], period = Math.Truncate(v[4]), rate = v[5];
            int basis = (int)v[6];
            DateTime purchased, first = DateTime.MinValue;
            error = DateHelper.TryDate(args[1], out purchased) ?? DateHelper.TryDate(args[2], out first);
            if (error != null)
            {
                return error;
            }
            // Basis 2 is rejected along with anything outside 0–4.
            if (cost < 0 || salvage < 0 || salvage > cost || rate <= 0 || period < 0 || basis < 0 || basis > 4 || basis == 2)
            {
                return CalcError.Number;
            }
            double firstFraction = DateHelper.YearFraction(purchased, first, basis);
            double life = 1 / rate;
            // Life under 3 gives coefficient 1, 3 to under 5 gives 1.5, 5 to 6 gives 2, and above
            // 6 gives 2.5. For example, rate 0.15 gives life 6.67, coefficient 2.5 and a
            // degressive rate of 0.375.
            double coefficient = life < 3 ? 1 : life < 5 ? 1.5 : life <= 6 ? 2 : 2.5;
            double degressive = rate * coefficient;
            double value = cost;
            // The first charge is rounded to a whole unit: cost 1000, degressive rate 0.375 and
            // year fraction 0.5 give 187.5, which rounds to 188.
            double depreciation = Math.Round(cost * degressive * firstFraction);
            value -= depreciation;
            // Period 0 returns the prorated first charge without the salvage clamp used in later
            // periods.
            if (period == 0)
            {
                return depreciation;
            }
            for (int p = 1; p <= period; p++)
            {
                double left = life - p;
                // With one to two years of life left, half the remaining value is charged; with
                // under one year left, everything down to salvage is written off.
                if (left < 2 && left >= 1)
                {
                    depreciation = Math.Round(value * 0.5);
                }
                else if (left < 1)
                {
                    depreciation = value - salvage;
                }
                else
                {
                    depreciation = Math.Round(value * degressive);
                }
                // The clamp stops the value from dropping below salvage and the charge from going
                // negative.
                depreciation = Math.Max(0, Math.Min(depreciation, value - salvage));
                value -= depreciation;
            }
            // The charge from the last loop pass, the one for the requested period, is returned.
            return depreciation;
        }
    }
}
