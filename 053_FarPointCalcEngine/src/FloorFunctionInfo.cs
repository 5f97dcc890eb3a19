/*
 * Implements FLOOR for two numeric arguments. It rounds the number to a multiple of the
 * significance by flooring their quotient.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Rounds a number down, toward zero, to a multiple of the significance: FLOOR(2.5,1) is 2.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Floor")]
    public class FloorFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FLOOR";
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
            return CalcHelper.Number2(args[0], args[1], (x, s) =>
            {
                // Zero is checked first, so FLOOR(0,0) gives 0 rather than #DIV/0!.
                if (x == 0)
                {
                    return 0.0;
                }
                if (s == 0)
                {
                    return CalcError.DivideByZero;
                }
                // Only a positive number with a negative significance is refused. A negative
                // number with a positive significance goes through.
                if (x > 0 && s < 0)
                {
                    return CalcError.Number;
                }
                double q = x / s;
                // Rounding q to 9 decimals keeps float error from dropping a step: 0.3/0.1 is
                // 2.9999999999999996, which rounds to 3 before flooring. FLOOR(-2.5,1) gives -3,
                // and FLOOR(-2.5,-1) gives -2.
                return Math.Floor(Math.Round(q, 9)) * s;
            });
        }
    }
}
