/*
 * Implements FIXED. It reads the number, the decimal count and an optional no-commas flag, rounds
 * with RoundFunctionInfo.RoundTo, and formats the result with the current culture's separators.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Rounds a number to a number of decimals (2 when left out) and gives it as text, with thousands separators unless no_commas is TRUE.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Fixed")]
    public class FixedFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FIXED";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 1;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 0;
        }

        public override object Evaluate(object[] args)
        {
            // v holds the number and the decimal count, with 2 preset for the decimals before
            // CalcHelper.GetNumbers receives it.
            double[] v = { 0, 2 };
            bool noCommas = false;
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error == null && CalcHelper.IsGiven(args, 2))
            {
                error = CalcHelper.TryBool(args[2], out noCommas);
            }
            if (error != null)
            {
                return error;
            }
            // The decimal count is truncated toward zero, so 1.9 means 1 and -1.9 means -1. A
            // count above 127 gives #VALUE!.
            int decimals = (int)Math.Truncate(v[1]);
            if (decimals > 127)
            {
                return CalcError.Value;
            }
            double x = RoundFunctionInfo.RoundTo(v[0], decimals, 0);
            // Negative decimals go to RoundTo unchanged, but the format uses Math.Max(decimals,
            // 0), so no digits follow the point. The "N" format adds group separators and "F"
            // leaves them out.
            return x.ToString((noCommas ? "F" : "N") + Math.Max(decimals, 0).ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
