/*
 * Implements ATANH with exactly one numeric argument, computing the inverse hyperbolic tangent
 * from a logarithm.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the inverse hyperbolic tangent of a number between -1 and 1.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Atanh")]
    public class AtanhFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ATANH";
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
            // Uses 0.5 × ln((1 + x)/(1 − x)). The bounds are excluded because x = 1 would divide
            // by zero and x = −1 would take the log of 0. Example: x = 0.5 gives 0.5 × ln 3 ≈
            // 0.549.
            return CalcHelper.Number(args[0], x => x <= -1 || x >= 1 ? CalcError.Number : 0.5 * Math.Log((1 + x) / (1 - x)));
        }
    }
}
