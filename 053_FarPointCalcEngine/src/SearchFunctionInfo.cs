/*
 * Implements SEARCH. It reads the text to find, the text to search and an optional start position,
 * which defaults to 1. It then returns the one-based position of the first case-insensitive match,
 * either by a plain culture-aware search or by a regular expression built from the wildcards.
 */
using System;
using System.Text.RegularExpressions;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the position of one text within another, case ignored, with * and ? as wildcards.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Search")]
    public class SearchFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SEARCH";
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
                return 3;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            string find, within = null;
            double start = 1;
            CalcError error = CalcHelper.TryText(args[0], out find) ?? CalcHelper.TryText(args[1], out within);
            if (error == null && CalcHelper.IsGiven(args, 2))
            {
                error = CalcHelper.TryNumber(args[2], out start);
            }
            if (error != null)
            {
                return error;
            }
            // The start may be one past the end. With "abc" and start 4 only an empty search text
            // can still match, and it gives 4.
            if (start < 1 || start > within.Length + 1)
            {
                return CalcError.Value;
            }
            int from = (int)start - 1;
            int index = -1;
            // Text without *, ? or ~ uses a plain IndexOf. Otherwise Criteria.WildcardToRegex
            // turns the pattern into a regular expression.
            if (find.IndexOfAny(new char[] { '*', '?', '~' }) < 0)
            {
                index = within.IndexOf(find, from, StringComparison.CurrentCultureIgnoreCase);
            }
            else
            {
                // Singleline makes a dot in the generated pattern also match line breaks.
                Match m = new Regex(Criteria.WildcardToRegex(find), RegexOptions.IgnoreCase | RegexOptions.Singleline).Match(within, from);
                index = m.Success ? m.Index : -1;
            }
            // The zero-based index becomes one-based, and no match gives #VALUE!. For example,
            // SEARCH("b?","abc") gives 2.
            return index < 0 ? CalcError.Value : (double)(index + 1);
        }
    }
}
