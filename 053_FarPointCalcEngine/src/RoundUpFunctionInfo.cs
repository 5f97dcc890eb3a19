/*
 * Implements ROUNDUP. CalcHelper.Number2 passes the number and the digits to
 * RoundFunctionInfo.RoundTo in mode 1, which raises the magnitude of the scaled value to the next
 * whole number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Rounds a number away from zero to a number of digits: ROUNDUP(3.21,1) is 3.3.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("RoundUp")]
    public class RoundUpFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ROUNDUP";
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
            // Example: -3.21 to 1 digit scales to -32.1, becomes -ceiling(32.1) = -33, and gives
            // -3.3.
            return CalcHelper.Number2(args[0], args[1], (x, d) => RoundFunctionInfo.RoundTo(x, d, 1));
        }
    }
}
