/*
 * Evaluates SUBSTITUTE. The three text arguments are converted in order, stopping at the first
 * error, and then the optional instance number is read, which must be at least 1. With no
 * instance, every occurrence of the old text is replaced. With an instance, an ordinal forward
 * search finds that occurrence and only it is rebuilt. Empty old text, or too few occurrences,
 * returns the text unchanged.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Puts new text in place of old text in a text: every occurrence, or only the given one.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Substitute")]
    public class SubstituteFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SUBSTITUTE";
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
                return 4;
            }
        }

        /// <summary>
        /// Only the fourth argument, instance, may be left out.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 3;
        }

        public override object Evaluate(object[] args)
        {
            string s, oldText = null, newText = null;
            double instance = 0;
            CalcError error = CalcHelper.TryText(args[0], out s) ?? CalcHelper.TryText(args[1], out oldText) ?? CalcHelper.TryText(args[2], out newText);
            if (error == null && CalcHelper.IsGiven(args, 3))
            {
                error = CalcHelper.TryNumber(args[3], out instance);
                if (error == null && instance < 1)
                {
                    error = CalcError.Value;
                }
            }
            if (error != null)
            {
                return error;
            }
            // An empty oldText would match at every position, so the text is returned as it is.
            if (oldText.Length == 0)
            {
                return s;
            }
            // instance stays 0 only when the fourth argument is not given, because a given value
            // below 1 has already become #VALUE!.
            if (instance == 0)
            {
                return s.Replace(oldText, newText);
            }
            int index = -1;
            // Each search starts one past the last match, so overlapping matches count: for s
            // "aaa" and old "aa", instance 2 finds index 1. A fractional instance is cut, so 2.7
            // becomes 2.
            for (int i = 0; i < (int)instance; i++)
            {
                index = s.IndexOf(oldText, index + 1, StringComparison.Ordinal);
                if (index < 0)
                {
                    return s;
                }
            }
            return s.Substring(0, index) + newText + s.Substring(index + oldText.Length);
        }
    }
}
