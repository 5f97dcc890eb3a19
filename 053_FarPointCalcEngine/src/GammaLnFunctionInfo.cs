/*
 * Evaluates GAMMALN, the natural logarithm of Γ(x), for one numeric argument, working on the
 * logarithm rather than Γ itself.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the natural logarithm of the gamma function of a positive number.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("GammaLn")]
    public class GammaLnFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "GAMMALN";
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
            // Zero and negative values give #NUM; otherwise StatHelper.GammaLn computes the
            // result, so x = 5 gives ln 24 ≈ 3.178.
            return CalcHelper.Number(args[0], x => x <= 0 ? CalcError.Number : StatHelper.GammaLn(x));
        }
    }
}
