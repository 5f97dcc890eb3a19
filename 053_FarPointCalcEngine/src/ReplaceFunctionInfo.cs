/*
 * Implements REPLACE. It reads the text, the start, the count and the new text, returning the
 * first error, and then splices the new text in place of the counted characters.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Replaces the characters of a text from a position (1 is the first) for a count with another text.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Replace")]
    public class ReplaceFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "REPLACE";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 4;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 4;
            }
        }

        public override object Evaluate(object[] args)
        {
            // replacement is initialized because the ?? chain may skip the TryText that sets it.
            string s, replacement = null;
            double[] v = { 0, 0 };
            CalcError error = CalcHelper.TryText(args[0], out s) ?? CalcHelper.GetNumbers(new object[] { args[1], args[2] }, v) ?? CalcHelper.TryText(args[3], out replacement);
            if (error != null)
            {
                return error;
            }
            // A start below 1 or a negative count gives #VALUE!.
            if (v[0] < 1 || v[1] < 0)
            {
                return CalcError.Value;
            }
            // Start and count are clamped so both Substring calls stay in range. For "abc" with
            // start 10 and count 2, start becomes 3 and count 0, so the new text is appended.
            int start = (int)Math.Min(v[0] - 1, s.Length);
            int count = (int)Math.Min(v[1], s.Length - start);
            return s.Substring(0, start) + replacement + s.Substring(start + count);
        }
    }
}
