/*
 * Implements ROUNDDOWN. CalcHelper.Number2 passes the number and the digits to
 * RoundFunctionInfo.RoundTo in mode -1, which truncates the scaled value toward zero.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Rounds a number toward zero to a number of digits: ROUNDDOWN(3.29,1) is 3.2.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("RoundDown")]
    public class RoundDownFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ROUNDDOWN";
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
            // Example: -3.29 to 1 digit scales to -32.9, truncates to -32, and gives -3.2.
            return CalcHelper.Number2(args[0], args[1], (x, d) => RoundFunctionInfo.RoundTo(x, d, -1));
        }
    }
}
