/*
 * Works out TRUNC: the digit count is optional and defaults to 0. The number and the digits go to
 * CalcHelper.Number2 with RoundFunctionInfo.RoundTo, which ROUND shares.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Cuts a number to an integer, or to a number of digits, toward zero.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Trunc")]
    public class TruncFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TRUNC";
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
                return 2;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Only the digits argument may be left out.
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            // A missing digit count becomes 0.0, so the number is cut to an integer.
            object digits = CalcHelper.IsGiven(args, 1) ? args[1] : 0.0;
            // The third argument -1 is what sets this apart from other calls to RoundTo.
            return CalcHelper.Number2(args[0], digits, (x, d) => RoundFunctionInfo.RoundTo(x, d, -1));
        }
    }
}
