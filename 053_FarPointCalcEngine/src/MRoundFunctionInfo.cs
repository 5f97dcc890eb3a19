/*
 * Implements MROUND through CalcHelper.Number2, which converts the number and the multiple and
 * applies the lambda to them.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Rounds a number to the nearest multiple: MROUND(10,3) is 9.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("MRound")]
    public class MRoundFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MROUND";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 2;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 2;
            }
        }

        public override object Evaluate(object[] args)
        {
            return CalcHelper.Number2(args[0], args[1], (x, m) =>
            {
                // A multiple of 0 gives 0 instead of dividing by zero.
                if (m == 0)
                {
                    return 0.0;
                }
                // A number and a multiple of opposite signs give #NUM!; a zero number passes,
                // because the product is 0.
                if (x * m < 0)
                {
                    return CalcError.Number;
                }
                // x / m is rounded to a whole count by RoundFunctionInfo.RoundTo and scaled back
                // up: 10 / 3 = 3.33 rounds to 3, giving 9.
                return RoundFunctionInfo.RoundTo(x / m, 0, 0) * m;
            });
        }
    }
}
