/*
 * Implements RIGHT. It reads the text and an optional count, which defaults to 1, and returns that
 * many trailing characters.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the last characters of a text, one when the count is left out.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Right")]
    public class RightFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "RIGHT";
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
            // Argument 1, the count, may be left out.
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            string s;
            // This value is kept when the count is not given.
            double n = 1.0;
            CalcError error = CalcHelper.TryText(args[0], out s);
            if (error == null && CalcHelper.IsGiven(args, 1))
            {
                error = CalcHelper.TryNumber(args[1], out n);
            }
            if (error != null)
            {
                return error;
            }
            if (n < 0)
            {
                return CalcError.Value;
            }
            // The count is truncated and capped at the text length: RIGHT("abc",5) is "abc", and
            // RIGHT("abc",2.7) is "bc".
            int count = (int)Math.Min(n, s.Length);
            return s.Substring(s.Length - count);
        }
    }
}
