/*
 * Implements EVEN by rounding the magnitude up to a multiple of 2 through RoundAway, which also
 * takes other steps and offsets.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Rounds a number away from zero to the nearest even integer: EVEN(1.5) is 2, EVEN(-3) is -4.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Even")]
    public class EvenFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "EVEN";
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
                return 1;
            }
        }

        public override object Evaluate(object[] args)
        {
            return CalcHelper.Number(args[0], x => RoundAway(x, 2.0, 0.0));
        }

        /// <summary>
        /// Works on |x| and restores the sign afterwards, so rounding always moves away from zero.
        /// </summary>
        internal static object RoundAway(double x, double step, double offset)
        {
            double a = Math.Abs(x);
            // With step 2 and offset 0, an input of 3 gives ceil(1.5) × 2 = 4, and 0 stays 0.
            double r = Math.Ceiling((a - offset) / step) * step + offset;
            // If r has landed below |x|, one more step is added, so the result's magnitude never
            // ends up below |x|.
            if (r < a)
            {
                r += step;
            }
            return x < 0 ? -r : r;
        }
    }
}
