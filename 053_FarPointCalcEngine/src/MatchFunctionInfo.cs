/*
 * Finds the position of a value within a single row or column and returns it counting from 1. It
 * first passes on any error in the looked-up value and reads the optional match type. It then
 * turns the range into an index-to-value accessor and leaves the search to LookupHelper.Find.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the position of a value in a row or column: match_type 1 (sorted ascending, largest not greater), 0 (exact) or -1 (sorted descending, smallest not less).
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("Match")]
    public class MatchFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MATCH";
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

        /// <summary>
        /// Only the third argument (index 2, the match type) may be left empty; the default of 1
        /// then stays in place.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            if (args[0] is CalcError)
            {
                return args[0];
            }
            // Only the sign of the match type is passed on: 0.5 becomes 1, -3 becomes -1 and 0
            // stays 0.
            double type = 1;
            if (CalcHelper.IsGiven(args, 2))
            {
                CalcError error = CalcHelper.TryNumber(args[2], out type);
                if (error != null)
                {
                    return error;
                }
            }
            CalcArray array = CalcHelper.ToArray(args[1]);
            // A block with more than one row and more than one column has no single position, so
            // it gives #N/A.
            if (array.RowCount > 1 && array.ColumnCount > 1)
            {
                return CalcError.NotAvailable;
            }
            int count = array.RowCount * array.ColumnCount;
            // For a single row the index runs along the columns, otherwise down the rows; a 1x1
            // array takes the row branch.
            int found = LookupHelper.Find(args[0], count, i => array.RowCount == 1 ? array.GetValue(0, i) : array.GetValue(i, 0), Math.Sign(type));
            // Find's zero-based index becomes one-based, so a hit at index 2 returns 3; a negative
            // result gives #N/A.
            return found < 0 ? CalcError.NotAvailable : (double)(found + 1);
        }
    }
}
