using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Looks for a value in a sorted row or column and gives the value at the same position of a result row or column (or of the last row or column of the array).
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("Lookup")]
    public class LookupFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "LOOKUP";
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

        public override object Evaluate(object[] args)
        {
            if (args[0] is CalcError)
            {
                return args[0];
            }
            CalcArray lookup = CalcHelper.ToArray(args[1]);
            CalcArray result;
            bool alongRow;
            if (CalcHelper.IsGiven(args, 2))
            {
                result = CalcHelper.ToArray(args[2]);
                alongRow = lookup.RowCount == 1 && lookup.ColumnCount > 1;
            }
            else
            {
                // Array form: the search runs along the longer side and the result comes from the last
                // row or column.
                alongRow = lookup.ColumnCount > lookup.RowCount;
                result = null;
            }
            int count = alongRow ? lookup.ColumnCount : lookup.RowCount;
            int found = LookupHelper.Find(args[0], count, i => alongRow ? lookup.GetValue(0, i) : lookup.GetValue(i, 0), 1);
            if (found < 0)
            {
                return CalcError.NotAvailable;
            }
            if (result == null)
            {
                return alongRow ? lookup.GetValue(lookup.RowCount - 1, found) : lookup.GetValue(found, lookup.ColumnCount - 1);
            }
            if (found >= result.RowCount * result.ColumnCount)
            {
                return CalcError.NotAvailable;
            }
            return result.RowCount == 1 ? result.GetValue(0, found) : result.GetValue(found, 0);
        }
    }
}
