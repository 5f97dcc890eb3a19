/*
 * Returns the negative binomial probability of f failures before s successes with success chance
 * p. It validates the three numbers, then takes a combination times two powers.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the probability of a number of failures before a number of successes.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("NegBinomDist")]
    public class NegBinomDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NEGBINOMDIST";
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
                return 3;
            }
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Failures and successes are truncated; f below 0, s below 1 or p outside 0..1 gives
            // #NUM!.
            double f = Math.Truncate(v[0]), s = Math.Truncate(v[1]), p = v[2];
            if (f < 0 || s < 1 || p < 0 || p > 1)
            {
                return CalcError.Number;
            }
            // The result is C(f+s-1, s-1)·p^s·(1-p)^f; for f 2, s 1, p 0.5 it is 1·0.5·0.25 =
            // 0.125.
            return StatHelper.Combin(f + s - 1, s - 1) * Math.Pow(p, s) * Math.Pow(1 - p, f);
        }
    }
}
