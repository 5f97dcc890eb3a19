/*
 * Evaluates INT by flooring the single argument. CalcHelper.Number handles converting the argument
 * to a number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Rounds a number down to the nearest integer: INT(-2.5) is -3.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Int")]
    public class IntFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "INT";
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
            // Math.Floor rounds toward negative infinity, so 2.7 gives 2 and −2.5 gives −3, not
            // −2.
            return CalcHelper.Number(args[0], x => Math.Floor(x));
        }
    }
}
