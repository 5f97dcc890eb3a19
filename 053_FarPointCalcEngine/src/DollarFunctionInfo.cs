/*
 * Formats a number as currency text for DOLLAR. It reads the value and an optional decimal count,
 * rounds the value to that many places with RoundFunctionInfo.RoundTo, then formats it with the
 * current culture's currency pattern.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives a number as currency text, rounded to a number of decimals (2 when left out).
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Dollar")]
    public class DollarFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DOLLAR";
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
                return 2;
            }
        }

        /// <summary>
        /// Only the decimals argument, index 1, may be left empty.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 0;
        }

        public override object Evaluate(object[] args)
        {
            // The second slot starts at 2, the decimal count used when that argument is left out.
            double[] v = { 0, 2 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Truncates toward zero, so 2.9 decimals become 2 and -1.5 becomes -1.
            int decimals = (int)Math.Truncate(v[1]);
            if (decimals > 127)
            {
                return CalcError.Value;
            }
            double x = RoundFunctionInfo.RoundTo(v[0], decimals, 0);
            // Negative decimals go to RoundTo as they are but become 0 in the format string, so no
            // fraction digits print. The count is written with invariant digits, while the
            // currency symbol and separators come from the current culture.
            return x.ToString("C" + Math.Max(decimals, 0).ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.CurrentCulture);
        }
    }
}
