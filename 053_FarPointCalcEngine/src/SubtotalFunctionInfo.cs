/*
 * Evaluates SUBTOTAL by turning the first argument into an index into a fixed table of eleven
 * aggregate functions and handing that function the remaining arguments. Each reference argument
 * is copied cell by cell into a ValueArray, with null in place of any cell for which the reference
 * reports IsSubtotal. Other arguments pass through as they are. Reference arguments are also
 * reported as sensitive to row visibility.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives a subtotal of ranges by function_num: 1 AVERAGE, 2 COUNT, 3 COUNTA, 4 MAX, 5 MIN, 6 PRODUCT, 7 STDEV, 8 STDEVP, 9 SUM, 10 VAR, 11 VARP (101 to 111 the same); other SUBTOTAL cells are left out.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Subtotal")]
    public class SubtotalFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SUBTOTAL";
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
                return 255;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            return argument > 0;
        }

        public override object Evaluate(object[] args)
        {
            double code;
            CalcError error = CalcHelper.TryNumber(args[0], out code);
            if (error != null)
            {
                return error;
            }
            // The code is cut to an integer before the remainder, so 9, 9.8 and 109 all give 9,
            // which is SUM.
            int function = (int)code % 100;
            // This accepts 1 to 11 and 101 to 111. For example, 50 gives function 50 and fails,
            // 112 passes as 12 but fails the 111 limit, and 0.5 fails code < 1.
            if (function < 1 || function > 11 || (int)code > 111 || code < 1)
            {
                return CalcError.Value;
            }
            System.Collections.Generic.List<object> values = new System.Collections.Generic.List<object>();
            for (int i = 1; i < args.Length; i++)
            {
                CalcReference reference = args[i] as CalcReference;
                if (reference == null)
                {
                    values.Add(args[i]);
                    continue;
                }
                // Cells holding SUBTOTAL themselves are left out, so nested subtotals count once.
                object[,] cells = new object[reference.RowCount, reference.ColumnCount];
                for (int r = 0; r < reference.RowCount; r++)
                {
                    for (int c = 0; c < reference.ColumnCount; c++)
                    {
                        int row = reference.Row + r, column = reference.Column + c;
                        // Row and column here are absolute sheet positions: the reference origin
                        // plus the offset.
                        cells[r, c] = reference.IsSubtotal(row, column) ? null : reference.GetValue(row, column);
                    }
                }
                values.Add(new ValueArray(cells));
            }
            object[] rest = values.ToArray();
            // The order of the table below must match the numbering, so function 1 is entry 0.
            return functions[function - 1].Evaluate(rest);
        }

        public override bool IsRowVisibleSensitive(int argument, int argumentCount)
        {
            return argument > 0;
        }

        /// <summary>
        /// One table is shared by every evaluation and indexed by function number minus one:
        /// AVERAGE, COUNT, COUNTA, MAX, MIN, PRODUCT, STDEV, STDEVP, SUM, VAR, VARP.
        /// </summary>
        private static readonly FunctionInfo[] functions =
        {
            new AverageFunctionInfo(), new CountFunctionInfo(), new CountAFunctionInfo(), new MaxFunctionInfo(), new MinFunctionInfo(), new ProductFunctionInfo(),
            new StDevFunctionInfo(), new StDevPFunctionInfo(), new SumFunctionInfo(), new VarFunctionInfo(), new VarPFunctionInfo()
        };
    }
}
