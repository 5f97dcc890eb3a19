/*
 * Implements ACOSH with exactly one numeric argument, computing the inverse hyperbolic cosine from
 * a logarithm.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the inverse hyperbolic cosine of a number of at least 1.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Acosh")]
    public class AcoshFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ACOSH";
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
            // Uses ln(x + sqrt(x² − 1)); below 1 the square root would be NaN, so those inputs
            // give CalcError.Number. Example: x = 1 gives ln(1 + 0) = 0.
            return CalcHelper.Number(args[0], x => x < 1 ? CalcError.Number : Math.Log(x + Math.Sqrt(x * x - 1)));
        }
    }
}
