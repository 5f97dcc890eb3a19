/*
 * Computes QUOTIENT through CalcHelper.Number2, which passes both arguments as numbers to a lambda
 * that divides and truncates.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the integer part of a division: QUOTIENT(7,2) is 3.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Quotient")]
    public class QuotientFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "QUOTIENT";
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
            // Truncate rounds toward zero, so QUOTIENT(-7,2) is -3, not -4. A zero divisor gives
            // #DIV/0!.
            return CalcHelper.Number2(args[0], args[1], (x, y) => y == 0 ? CalcError.DivideByZero : Math.Truncate(x / y));
        }
    }
}
