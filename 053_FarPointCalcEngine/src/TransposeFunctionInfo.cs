/*
 * Works out TRANSPOSE: the argument is read as a CalcArray, and each cell is copied into a new
 * array with row and column swapped. Empty cells become 0.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Turns the rows of an array into columns and the columns into rows.
    /// </summary>
    [Serializable]
    [FpCategory("LookupandReference")]
    [FunctionResource("Transpose")]
    public class TransposeFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TRANSPOSE";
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
                return 1;
            }
        }

        public override object Evaluate(object[] args)
        {
            CalcArray array = CalcHelper.ToArray(args[0]);
            // The dimensions are swapped, so a 2-row, 3-column input gives 3 rows and 2 columns.
            object[,] result = new object[array.ColumnCount, array.RowCount];
            for (int r = 0; r < array.RowCount; r++)
            {
                for (int c = 0; c < array.ColumnCount; c++)
                {
                    object v = array.GetValue(r, c);
                    // The cell at (r, c) lands at (c, r). Null cells become 0.0, so empty input
                    // cells show as zero.
                    result[c, r] = v ?? 0.0;
                }
            }
            return new ValueArray(result);
        }
    }
}
