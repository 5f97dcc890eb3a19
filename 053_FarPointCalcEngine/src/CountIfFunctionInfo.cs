/*
 * Counts matching cells by passing its range and criterion, as the single pair, to
 * CountIfsFunctionInfo.Select.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Counts the cells of a range that meet a criterion such as 5, "apple" or "&gt;=10".
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("CountIf")]
    public class CountIfFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COUNTIF";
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

        public override bool AcceptsReference(int argument)
        {
            // Only the range may be a reference; the criterion is taken as a value.
            return argument == 0;
        }

        public override bool AcceptsError(int argument)
        {
            // Errors are allowed in the range, where they are just values that a criterion may or
            // may not match. An error criterion is not let through.
            return argument == 0;
        }

        public override object Evaluate(object[] args)
        {
            CalcArray range = CalcHelper.ToArray(args[0]);
            System.Collections.Generic.List<int> selected = new System.Collections.Generic.List<int>();
            // The size is read from args[0], which is also the range of the only pair, so the size
            // check in Select always passes.
            CalcError error = CountIfsFunctionInfo.Select(args, 0, range.RowCount, range.ColumnCount, selected);
            if (error != null)
            {
                return error;
            }
            // Only the number of selected positions is needed, not the positions themselves.
            return (double)selected.Count;
        }
    }
}
