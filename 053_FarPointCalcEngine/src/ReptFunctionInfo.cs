/*
 * Implements REPT. It reads the text and the count, limits the result length, and appends the text
 * to a StringBuilder once per whole repetition.
 */
using System;
using System.Text;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Repeats a text a number of times.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Rept")]
    public class ReptFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "REPT";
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
            string s;
            double n = 0;
            CalcError error = CalcHelper.TryText(args[0], out s) ?? CalcHelper.TryNumber(args[1], out n);
            if (error != null)
            {
                return error;
            }
            // The length check uses the truncated count. "ab" repeated 20000 times is 40000
            // characters, which is over 32767, so it gives #VALUE!.
            if (n < 0 || s.Length * Math.Truncate(n) > 32767)
            {
                return CalcError.Value;
            }
            StringBuilder sb = new StringBuilder();
            // The cast truncates the count, so 2.9 repeats the text twice, and any count below 1
            // gives an empty string.
            for (int i = 0; i < (int)n; i++)
            {
                sb.Append(s);
            }
            return sb.ToString();
        }
    }
}
