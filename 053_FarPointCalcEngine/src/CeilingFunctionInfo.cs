/*
 * Implements the CEILING worksheet function. CalcHelper.Number2 hands both arguments to the lambda
 * as doubles, and the lambda returns either a number or a CalcError.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Rounds a number up, away from zero, to a multiple of the significance: CEILING(2.5,1) is 3.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Ceiling")]
    public class CeilingFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CEILING";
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
                // A zero number or a zero significance gives 0 before any division, so x / s never
                // runs with s == 0.
                if (x == 0 || s == 0)
                {
                    return 0.0;
                }
                // Only a positive number with a negative significance is an error; a negative
                // number with a negative significance goes on to the division.
                if (x > 0 && s < 0)
                {
                    return CalcError.Number;
                }
                double q = x / s;
                // Rounding the quotient to 9 places stops float noise from pushing an exact
                // multiple up one step. For example, 0.3 / 0.1 is 2.9999999999999996, which rounds
                // to 3, so the result is 3 × 0.1 and not 4 × 0.1.
                return Math.Ceiling(Math.Round(q, 9)) * s;
            });
        }
    }
}
