/*
 * Implements ASINH with exactly one numeric argument, computing the inverse hyperbolic sine from a
 * logarithm.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the inverse hyperbolic sine of a number.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Asinh")]
    public class AsinhFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ASINH";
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
            // Uses ln(x + sqrt(x² + 1)), which is defined for every real x, so there is no range
            // check. Example: x = 0 gives ln 1 = 0.
            return CalcHelper.Number(args[0], x => Math.Log(x + Math.Sqrt(x * x + 1)));
        }
    }
}
