using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Rounds a number to a number of digits, halves away from zero: ROUND(2.5,0) is 3, ROUND(1234,-2) is 1200.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Round")]
    public class RoundFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ROUND";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 2;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 2;
            }
        }

        public override object Evaluate(object[] args)
        {
            return CalcHelper.Number2(args[0], args[1], (x, d) => RoundTo(x, d, 0));
        }

        /// <summary>
        /// Rounds x to digits decimals (negative digits round to the left of the point): mode 0 rounds
        /// half away from zero, 1 away from zero, -1 toward zero.
        /// </summary>
        internal static double RoundTo(double x, double digits, int mode)
        {
            int d = (int)Math.Truncate(digits);
            double scale = Math.Pow(10.0, Math.Abs(d));
            double y = d >= 0 ? x * scale : x / scale;
            // Removes binary noise such as 2.675 * 100 = 267.49999999999997 before rounding.
            y = Math.Round(y, 9);
            double r;
            if (mode == 0)
            {
                r = Math.Round(y, MidpointRounding.AwayFromZero);
            }
            else if (mode > 0)
            {
                r = y < 0 ? -Math.Ceiling(-y) : Math.Ceiling(y);
            }
            else
            {
                r = Math.Truncate(y);
            }
            return d >= 0 ? r / scale : r * scale;
        }
    }
}
