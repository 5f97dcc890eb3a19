/*
 * Implements FIND. It converts the search text and the text to search, reads an optional start
 * position, and returns the 1-based position of the first ordinal (case-sensitive) match, or
 * #VALUE!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the position of one text within another, case counting: FIND("b","abc") is 2; #VALUE! when not found.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Find")]
    public class FindFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FIND";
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
            // within starts as null only because the ?? below may skip the call that assigns it.
            // It is read only when no error was found.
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
            // start may equal within.Length + 1, where only an empty search text can match:
            // FIND("","abc",4) gives 4.
            if (start < 1 || start > within.Length + 1)
            {
                return CalcError.Value;
            }
            // The cast truncates, so a start of 2.7 searches from index 1, the second character.
            int from = (int)start - 1;
            int index = within.IndexOf(find, from, StringComparison.Ordinal);
            return index < 0 ? CalcError.Value : (double)(index + 1);
        }
    }
}
