/*
 * Implements ROMAN. It truncates the number, checks that it lies from 0 to 3999, and builds the
 * numeral greedily from a descending table of values paired by index with their symbols, which
 * include the subtractive pairs.
 */
using System;
using System.Text;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts an arabic number from 0 to 3999 to roman numerals, in the classic form.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Roman")]
    public class RomanFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ROMAN";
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
                return 2;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Argument 1 may be left out.
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Truncation turns 12.9 into 12, and 0 produces an empty string.
            int n = (int)Math.Truncate(v[0]);
            if (n < 0 || n > 3999)
            {
                return CalcError.Value;
            }
            StringBuilder sb = new StringBuilder();
            // Example: for 1994 the loop takes M (leaving 994), CM (94), XC (4) and IV, giving
            // MCMXCIV.
            for (int i = 0; i < values.Length; i++)
            {
                while (n >= values[i])
                {
                    sb.Append(numerals[i]);
                    n -= values[i];
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// These values must stay in descending order and aligned index by index with numerals, or
        /// the greedy loop emits the wrong symbols.
        /// </summary>
        private static readonly int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        private static readonly string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
    }
}
