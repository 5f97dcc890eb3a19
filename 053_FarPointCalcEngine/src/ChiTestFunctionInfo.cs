/*
 * Implements CHITEST. Both arguments are read as numeric matrices, the chi-squared statistic is
 * summed cell by cell, and the result is the right-tail probability of that statistic for degrees
 * of freedom set by the table's shape.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the chi-squared test of independence of actual against expected counts.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("ChiTest")]
    public class ChiTestFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CHITEST";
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

        /// <summary>
        /// Both arguments may arrive as references, because each one is a whole table of counts.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            double[,] actual, expected = null;
            // The ?? stops at the first error. expected is read only when actual was read without
            // error, and otherwise stays null, but the error return below comes before any use of
            // it.
            CalcError error = CalcHelper.GetMatrix(args[0], out actual) ?? CalcHelper.GetMatrix(args[1], out expected);
            if (error != null)
            {
                return error;
            }
            int rows = actual.GetLength(0), columns = actual.GetLength(1);
            // The two shapes must match exactly and hold at least two cells. A single cell would
            // leave zero degrees of freedom.
            if (rows != expected.GetLength(0) || columns != expected.GetLength(1) || rows * columns < 2)
            {
                return CalcError.NotAvailable;
            }
            double chi = 0;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    // One zero expected count ends the whole test with a divide-by-zero error; the
                    // cell is not skipped.
                    if (expected[r, c] == 0)
                    {
                        return CalcError.DivideByZero;
                    }
                    // Adds (actual - expected)² / expected for each cell. For example, actual 12
                    // against expected 10 adds 4 / 10 = 0.4.
                    chi += (actual[r, c] - expected[r, c]) * (actual[r, c] - expected[r, c]) / expected[r, c];
                }
            }
            // A table with more than one row and more than one column uses (rows-1)(columns-1), so
            // a 3×4 table gives 6. A single row or a single column uses cells minus one, so a 1×5
            // table gives 4.
            double df = rows > 1 && columns > 1 ? (rows - 1) * (columns - 1) : rows * columns - 1;
            return 1 - StatHelper.ChiCdf(chi, df);
        }
    }
}
