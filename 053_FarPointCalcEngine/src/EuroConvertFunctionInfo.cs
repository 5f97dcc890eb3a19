/*
 * Converts an amount between two currency codes listed in EuroFunctionInfo.Rates. It divides by
 * the source rate to get euros, then multiplies by the target rate. Optional arguments choose full
 * precision and a rounding of the intermediate euro amount. All conversions and checks finish
 * before any rate is looked up.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts between the euro and the former euro-area currencies, or between two of them through the euro.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("EuroConvert")]
    public class EuroConvertFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "EUROCONVERT";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 5;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Argument 3, full precision, and argument 4, intermediate precision, may be empty.
            return argument > 2;
        }

        public override object Evaluate(object[] args)
        {
            double value;
            string from = null, to = null;
            // from and to start as null for definite assignment, since the ?? chain can stop
            // early.
            CalcError error = CalcHelper.TryNumber(args[0], out value) ?? CalcHelper.TryText(args[1], out from) ?? CalcHelper.TryText(args[2], out to);
            bool full = false;
            double precision = 0;
            if (error == null && CalcHelper.IsGiven(args, 3))
            {
                error = CalcHelper.TryBool(args[3], out full);
            }
            if (error == null && CalcHelper.IsGiven(args, 4))
            {
                error = CalcHelper.TryNumber(args[4], out precision);
                // A given intermediate precision below 3 is #VALUE!. Leaving it out keeps 0, which
                // skips the intermediate rounding.
                if (error == null && precision < 3)
                {
                    error = CalcError.Value;
                }
            }
            if (error != null)
            {
                return error;
            }
            double a, b;
            // Codes are trimmed and matched without regard to case, because Rates uses
            // OrdinalIgnoreCase; an unknown code on either side is #VALUE!.
            if (!EuroFunctionInfo.Rates.TryGetValue(from.Trim(), out a) || !EuroFunctionInfo.Rates.TryGetValue(to.Trim(), out b))
            {
                return CalcError.Value;
            }
            // Example: 100 DEM divided by 1.95583 is about 51.12919 euros.
            double euros = value / a;
            if (precision >= 3)
            {
                euros = Math.Round(euros, (int)precision, MidpointRounding.AwayFromZero);
            }
            double result = euros * b;
            // Without full precision the result is rounded to 0 places for ITL, ESP, BEF, LUF and
            // GRD, and to 2 places otherwise. For example, 1 DEM to FRF is about 3.353855,
            // returned as 3.35.
            if (!full)
            {
                int decimals = to.Trim().Equals("ITL", StringComparison.OrdinalIgnoreCase) || to.Trim().Equals("ESP", StringComparison.OrdinalIgnoreCase) || to.Trim().Equals("BEF", StringComparison.OrdinalIgnoreCase) || to.Trim().Equals("LUF", StringComparison.OrdinalIgnoreCase) || to.Trim().Equals("GRD", StringComparison.OrdinalIgnoreCase) ? 0 : 2;
                result = Math.Round(result, decimals, MidpointRounding.AwayFromZero);
            }
            return result;
        }
    }
}
