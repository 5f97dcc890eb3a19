/*
 * Evaluates ISEVEN by truncating the number and checking that the remainder after division by 2 is
 * zero. CalcHelper.Number handles converting the argument.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives TRUE when the number, truncated, is even.
    /// </summary>
    [Serializable]
    [FpCategory("Information")]
    [FunctionResource("IsEven")]
    public class IsEvenFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ISEVEN";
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
            // Truncation goes toward zero, so 4.9 gives 4, which is even, and −3.5 gives −3. Then
            // −3 % 2 is −1, so the result is FALSE.
            return CalcHelper.Number(args[0], x => Math.Truncate(x) % 2 == 0);
        }
    }
}
