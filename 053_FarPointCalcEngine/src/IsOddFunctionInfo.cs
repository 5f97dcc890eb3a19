/*
 * Evaluates ISODD by truncating the number and checking for a non-zero remainder after division by
 * 2. CalcHelper.Number handles converting the argument.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives TRUE when the number, truncated, is odd.
    /// </summary>
    [Serializable]
    [FpCategory("Information")]
    [FunctionResource("IsOdd")]
    public class IsOddFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ISODD";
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
            // != 0 is used rather than == 1 because C# % keeps the sign. For example, −3.7
            // truncates to −3, −3 % 2 is −1, and the result is TRUE.
            return CalcHelper.Number(args[0], x => Math.Truncate(x) % 2 != 0);
        }
    }
}
