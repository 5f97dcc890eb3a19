/*
 * Defines the SINH worksheet function, which takes exactly one argument and hands it to
 * CalcHelper.Number with Math.Sinh. For example, an input of 0 gives 0.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the hyperbolic sine of a number.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Sinh")]
    public class SinhFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SINH";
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
            return CalcHelper.Number(args[0], x => Math.Sinh(x));
        }
    }
}
