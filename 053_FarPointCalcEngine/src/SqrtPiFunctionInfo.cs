/*
 * Defines the SQRTPI worksheet function, which takes exactly one argument and returns Math.Sqrt(x
 * * pi) through CalcHelper.Number. A negative x gives CalcError.Number. For example, 1 gives about
 * 1.7725.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the square root of a number multiplied by pi.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("SqrtPi")]
    public class SqrtPiFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SQRTPI";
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
            return CalcHelper.Number(args[0], x => x < 0 ? CalcError.Number : Math.Sqrt(x * Math.PI));
        }
    }
}
