/*
 * Evaluates MOD on two numbers as x - y * floor(x / y), which gives the remainder the divisor's
 * sign; a zero divisor gives #DIV/0!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the remainder of a division, with the sign of the divisor: MOD(-3,2) is 1.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Mod")]
    public class ModFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MOD";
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
            // MOD(-3,2): -3/2 is -1.5, floor -2, so -3 - 2*(-2) = 1. MOD(3,-2): floor(-1.5) is -2,
            // so 3 - (-2)*(-2) = -1.
            return CalcHelper.Number2(args[0], args[1], (x, y) => y == 0 ? CalcError.DivideByZero : x - y * Math.Floor(x / y));
        }
    }
}
