/*
 * Defines the SQRT worksheet function, which takes exactly one argument and hands it to
 * CalcHelper.Number. Inside the lambda, a negative value becomes CalcError.Number in place of
 * Math.Sqrt's NaN. For example, 9 gives 3.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the positive square root of a number; a negative number gives #NUM!.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Sqrt")]
    public class SqrtFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SQRT";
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
            return CalcHelper.Number(args[0], x => x < 0 ? CalcError.Number : Math.Sqrt(x));
        }
    }
}
