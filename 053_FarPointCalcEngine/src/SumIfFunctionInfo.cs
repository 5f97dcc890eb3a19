/*
 * Evaluates SUMIF by selecting positions in the criteria range and summing the matching cells of
 * the sum range. Selection is delegated to CountIfsFunctionInfo.Select, with the range and
 * criterion as a single pair. Total then maps the chosen flat indexes onto the sum range;
 * SumIfsFunctionInfo also uses Total. When sum_range is left out, the criteria range itself is
 * summed.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Adds the cells of sum_range (or of the range itself) whose cells in range meet a criterion.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("SumIf")]
    public class SumIfFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SUMIF";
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
        /// The criterion, argument 1, is the only one that may not be a reference or an error;
        /// range and sum_range may be both.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return argument != 1;
        }

        public override bool AcceptsError(int argument)
        {
            return argument != 1;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            CalcArray range = CalcHelper.ToArray(args[0]);
            CalcArray values = CalcHelper.IsGiven(args, 2) ? CalcHelper.ToArray(args[2]) : range;
            System.Collections.Generic.List<int> selected = new System.Collections.Generic.List<int>();
            // The range and criterion form one pair starting at index 0, and selected receives
            // flat indexes laid out in rows of range.ColumnCount.
            CalcError error = CountIfsFunctionInfo.Select(new object[] { args[0], args[1] }, 0, range.RowCount, range.ColumnCount, selected);
            double sum;
            int count;
            if (error == null)
            {
                // Indexes are decoded with the criteria range's width, so a sum range of another
                // shape is read at the same row and column offsets.
                error = Total(values, range.ColumnCount, selected, out sum, out count);
                return error ?? (object)sum;
            }
            return error;
        }

        /// <summary>
        /// Sums and counts the numbers of the values range at the selected positions; an error there is
        /// the result.
        /// </summary>
        internal static CalcError Total(CalcArray values, int columns, System.Collections.Generic.List<int> selected, out double sum, out int count)
        {
            sum = 0;
            count = 0;
            foreach (int i in selected)
            {
                // A flat index in a range 3 columns wide gives r = i / 3 and c = i % 3, so 7
                // becomes row 2, column 1.
                int r = i / columns;
                int c = i % columns;
                // A selected position past the end of a smaller values range is skipped rather
                // than failing.
                if (r >= values.RowCount || c >= values.ColumnCount)
                {
                    continue;
                }
                object v = values.GetValue(r, c);
                if (v is CalcError)
                {
                    return (CalcError)v;
                }
                // Values that CalcConvert.IsNumber rejects neither add to the sum nor raise the
                // count.
                if (CalcConvert.IsNumber(v))
                {
                    sum += CalcConvert.ToDouble(v);
                    count++;
                }
            }
            return null;
        }
    }
}
