/*
 * Implements LOG10, the base-10 logarithm, through CalcHelper.Number, which converts the argument
 * and applies the lambda to the resulting number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the base-10 logarithm of a positive number.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Log10")]
    public class Log10FunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "LOG10";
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
            // Math.Log10 would return; LOG10(1000) is 3.
            return CalcHelper.Number(args[0], x => x <= 0 ? CalcError.Number : Math.Log10(x));
        }
    }
}
