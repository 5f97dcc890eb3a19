/*
 * Implements AVERAGEIF by reusing two helpers. CountIfsFunctionInfo.Select lists the positions in
 * range that meet the criterion. SumIfFunctionInfo.Total then sums and counts the cells of the
 * value range at those positions.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the mean of the cells of average_range (or of the range) whose cells in range meet a criterion.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("AverageIf")]
    public class AverageIfFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "AVERAGEIF";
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

        public override bool AcceptsReference(int argument)
        {
            // The criterion (index 1) must be a plain value; range and average_range may be
            // references and may hold errors.
            return argument != 1;
        }

        public override bool AcceptsError(int argument)
        {
            return argument != 1;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Only average_range (index 2) may be missing.
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            CalcArray range = CalcHelper.ToArray(args[0]);
            // Without average_range, the criterion range itself is averaged.
            CalcArray values = CalcHelper.IsGiven(args, 2) ? CalcHelper.ToArray(args[2]) : range;
            System.Collections.Generic.List<int> selected = new System.Collections.Generic.List<int>();
            // Select gets a two-element array holding the range and the criterion, starting at
            // index 0, along with the range's row and column counts.
            CalcError error = CountIfsFunctionInfo.Select(new object[] { args[0], args[1] }, 0, range.RowCount, range.ColumnCount, selected);
            double sum = 0;
            int count = 0;
            if (error == null)
            {
                // Positions are read using range's column count, so average_range is taken in
                // range's layout.
                error = SumIfFunctionInfo.Total(values, range.ColumnCount, selected, out sum, out count);
            }
            if (error != null)
            {
                return error;
            }
            // With no matching cell the result is CalcError.DivideByZero.
            return count == 0 ? CalcError.DivideByZero : sum / count;
        }
    }
}
