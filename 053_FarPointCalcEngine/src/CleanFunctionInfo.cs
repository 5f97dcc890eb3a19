/*
 * Implements CLEAN. CalcHelper.Map applies the lambda to the argument, and the lambda turns the
 * value into text and rebuilds it without the characters whose codes are below 32.
 */
using System;
using System.Text;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Removes the non-printable characters (codes 0 to 31) from a text.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Clean")]
    public class CleanFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CLEAN";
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
            return CalcHelper.Map(args[0], v =>
            {
                string s;
                // If the value can't be turned into text, the conversion error is returned for
                // that value instead of a string.
                CalcError error = CalcHelper.TryText(v, out s);
                if (error != null)
                {
                    return error;
                }
                StringBuilder sb = new StringBuilder();
                foreach (char ch in s)
                {
                    // Keeps every character with code 32 or above, including space and all codes
                    // above 127. So "a\tb" becomes "ab", while accented letters stay.
                    if (ch >= 32)
                    {
                        sb.Append(ch);
                    }
                }
                return sb.ToString();
            });
        }
    }
}
