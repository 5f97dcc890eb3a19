/*
 * Cuts a substring out of text given a 1-based start and a character count, clamping both to the
 * text's length.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the characters from the middle of a text, from a start position (1 is the first) for a count.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Mid")]
    public class MidFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MID";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        public override object Evaluate(object[] args)
        {
            string s;
            double[] v = { 0, 0 };
            // The ?? chain stops at the first error: the text is read first, then start and count
            // together into v.
            CalcError error = CalcHelper.TryText(args[0], out s) ?? CalcHelper.GetNumbers(new object[] { args[1], args[2] }, v);
            if (error != null)
            {
                return error;
            }
            // A start below 1 or a negative count gives #VALUE!; a count of 0 returns empty text.
            if (v[0] < 1 || v[1] < 0)
            {
                return CalcError.Value;
            }
            // Clamping keeps Substring in range: for "hello", start 4 and count 10 give index 3
            // and count 2, returning "lo"; a start past the end returns empty text.
            int start = (int)Math.Min(v[0] - 1, s.Length);
            int count = (int)Math.Min(v[1], s.Length - start);
            return s.Substring(start, count);
        }
    }
}
