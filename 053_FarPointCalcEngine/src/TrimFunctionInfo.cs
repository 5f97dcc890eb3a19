/*
 * Works out TRIM: CalcHelper.Map runs the lambda on the argument's value. It turns the value into
 * text, or returns the conversion error. It then strips the outer spaces and collapses inner runs
 * of spaces.
 */
using System;
using System.Text.RegularExpressions;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Removes the spaces before and after a text and leaves single spaces between words.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Trim")]
    public class TrimFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TRIM";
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
            // Only the space character is trimmed or collapsed; tabs and other whitespace stay.
            // Example: "  a   b " becomes "a b".
            return CalcHelper.Map(args[0], v => { string s; CalcError error = CalcHelper.TryText(v, out s); return error ?? (object)spaces.Replace(s.Trim(' '), " "); });
        }

        /// <summary>
        /// The regex is static and built once, and it is shared by every evaluation.
        /// </summary>
        private static readonly Regex spaces = new Regex(" {2,}");
    }
}
