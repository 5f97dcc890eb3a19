/*
 * Returns the hyperbolic cosine of its single numeric argument.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the hyperbolic cosine of a number.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Cosh")]
    public class CoshFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COSH";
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
            // CalcHelper.Number applies Math.Cosh, which is (eˣ+e⁻ˣ)/2, so COSH(0) is 1 and the
            // result is never below 1 for real input.
            return CalcHelper.Number(args[0], x => Math.Cosh(x));
        }
    }
}
