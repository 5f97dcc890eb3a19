/*
 * Evaluates BETAINV: it reads the probability, alpha, beta and optional bounds, hands
 * StatHelper.Inverse the standard cumulative beta function, the probability and the range 0 to 1,
 * then scales the point it gives onto A..B.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the inverse of the cumulative beta distribution.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("BetaInv")]
    public class BetaInvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "BETAINV";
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
            return argument > 2;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0, 0, 1 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            double a = v[3], b = v[4];
            // The probability must lie strictly inside 0..1 and A must be below B, so reversed or
            // equal bounds give #NUM!.
            if (v[0] <= 0 || v[0] >= 1 || v[1] <= 0 || v[2] <= 0 || a >= b)
            {
                return CalcError.Number;
            }
            double x = StatHelper.Inverse(t => StatHelper.BetaI(t, v[1], v[2]), v[0], 0, 1);
            // For x = 0.25, A = 2, B = 6 the result is 2 + 0.25 * 4 = 3.
            return a + x * (b - a);
        }
    }
}
