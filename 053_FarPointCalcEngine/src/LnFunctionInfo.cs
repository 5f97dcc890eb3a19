/*
 * Implements LN, the natural logarithm, through CalcHelper.Number, which converts the argument and
 * applies the lambda to the resulting number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the natural logarithm of a positive number.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Ln")]
    public class LnFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "LN";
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
            // Zero and negative inputs give #NUM! instead of the negative infinity or NaN that
            // Math.Log would return; LN(1) is 0.
            return CalcHelper.Number(args[0], x => x <= 0 ? CalcError.Number : Math.Log(x));
        }
    }
}
