/*
 * Evaluates BETADIST by reading up to five numbers, rejecting inputs that make no distribution,
 * and rescaling x from A..B onto 0..1 before calling StatHelper.BetaI with alpha and beta.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the cumulative beta distribution, on the interval A to B (0 to 1 when left out).
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("BetaDist")]
    public class BetaDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "BETADIST";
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
            // The slots are x, alpha, beta, A and B; only A and B can keep a default (0 and 1)
            // when left out or empty.
            double[] v = { 0, 0, 0, 0, 1 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            double a = v[3], b = v[4];
            if (v[1] <= 0 || v[2] <= 0 || v[0] < a || v[0] > b || a == b)
            {
                return CalcError.Number;
            }
            // For x = 3, A = 2, B = 6 this passes (3 - 2) / 4 = 0.25; a == b is rejected above, so
            // this never divides by zero.
            return StatHelper.BetaI((v[0] - a) / (b - a), v[1], v[2]);
        }
    }
}
