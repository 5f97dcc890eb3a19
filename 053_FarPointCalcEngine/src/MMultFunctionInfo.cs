/*
 * Implements MMULT. Both arguments are converted by CalcHelper.GetMatrix, and the first failure is
 * returned. A triple loop forms the n x p product of an n x m and an m x p array, and
 * CalcHelper.FromMatrix returns it.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the matrix product of two arrays; the columns of the first must match the rows of the second.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("MMult")]
    public class MMultFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MMULT";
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

        public override object Evaluate(object[] args)
        {
            // b is preset because the ?? skips its GetMatrix call when the first conversion fails,
            // and C# requires it to be definitely assigned.
            double[,] a, b = null;
            CalcError error = CalcHelper.GetMatrix(args[0], out a) ?? CalcHelper.GetMatrix(args[1], out b);
            if (error != null)
            {
                return error;
            }
            int n = a.GetLength(0), m = a.GetLength(1), p = b.GetLength(1);
            // A 2 x 3 array times a 3 x 2 array passes and gives a 2 x 2 result, while a 2 x 3
            // times a 2 x 3 gives #VALUE!.
            if (m != b.GetLength(0))
            {
                return CalcError.Value;
            }
            // A new double array starts at zero, so the += sums below need no reset.
            double[,] result = new double[n, p];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < p; j++)
                {
                    for (int k = 0; k < m; k++)
                    {
                        // Entry (i, j) is the dot product of row i of a and column j of b, summed
                        // over k.
                        result[i, j] += a[i, k] * b[k, j];
                    }
                }
            }
            return CalcHelper.FromMatrix(result);
        }
    }
}
