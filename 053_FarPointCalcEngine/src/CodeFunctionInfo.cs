/*
 * Implements CODE through CalcHelper.Map. Each value is turned into text, and the code of its
 * first character is returned as a double.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the numeric code of the first character of a text.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Code")]
    public class CodeFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CODE";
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
                CalcError error = CalcHelper.TryText(v, out s);
                if (error != null)
                {
                    return error;
                }
                // An empty text has no first character, so it gives a Value error rather than 0.
                if (s.Length == 0)
                {
                    return CalcError.Value;
                }
                // Only the first character counts, so "Apple" gives 65. The char-to-double
                // conversion keeps the full UTF-16 code unit, so the result can be above 255,
                // which CHAR would refuse.
                return (double)s[0];
            });
        }
    }
}
