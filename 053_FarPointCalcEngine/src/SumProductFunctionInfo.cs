/*
 * Evaluates SUMPRODUCT by keeping one running product per position of the first array, each
 * starting at 1. Each argument is multiplied in position by position, and the products are added
 * at the end. Every argument must have the first array's rows and columns, or the result is
 * #VALUE!. An error value in any element is returned as it is.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Multiplies the matching elements of arrays of the same size and adds the products; values that are not numbers count as 0.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("SumProduct")]
    public class SumProductFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SUMPRODUCT";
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
                return 255;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            CalcArray first = CalcHelper.ToArray(args[0]);
            int rows = first.RowCount, columns = first.ColumnCount;
            double[] products = new double[rows * columns];
            for (int i = 0; i < products.Length; i++)
            {
                products[i] = 1;
            }
            // The loop includes args[0] again, so the first array is multiplied into the starting
            // products of 1 rather than skipped.
            foreach (object arg in args)
            {
                CalcArray array = CalcHelper.ToArray(arg);
                if (array.RowCount != rows || array.ColumnCount != columns)
                {
                    return CalcError.Value;
                }
                for (int i = 0; i < products.Length; i++)
                {
                    // Flat index i maps to row i / columns and column i % columns; with 2 columns,
                    // i = 5 reads row 2, column 1.
                    object v = array.GetValue(i / columns, i % columns);
                    if (v is CalcError)
                    {
                        return v;
                    }
                    // A non-number becomes 0, so that position's product ends at 0.
                    products[i] *= CalcConvert.IsNumber(v) ? CalcConvert.ToDouble(v) : 0;
                }
            }
            double sum = 0;
            foreach (double p in products)
            {
                sum += p;
            }
            return sum;
        }
    }
}
