/*
 * Splits a price into its whole and fractional parts and reads the fractional digits as a
 * numerator over the given denominator, which turns the price into an ordinary decimal.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts a price written as a fraction (1.02 with fraction 16 is 1 2/16) to a decimal number.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("DollarDe")]
    public class DollarDeFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DOLLARDE";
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
            double[] v = { 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // The denominator is truncated; a negative one gives #NUM! and zero gives #DIV/0!.
            double fraction = Math.Truncate(v[1]);
            if (fraction < 0)
            {
                return CalcError.Number;
            }
            if (fraction == 0)
            {
                return CalcError.DivideByZero;
            }
            double whole = Math.Truncate(v[0]);
            // digits is the number of decimal places the numerator occupies: 2 for 16, 1 for 8 or
            // 10, and 0 for 1.
            double digits = Math.Ceiling(Math.Log10(fraction));
            // Truncate keeps the sign on the fraction, so -1.02 with 16 gives -1 - 0.125 = -1.125,
            // just as 1.02 gives 1 + 0.02 * 100 / 16 = 1.125.
            return whole + (v[0] - whole) * Math.Pow(10, digits) / fraction;
        }
    }
}
