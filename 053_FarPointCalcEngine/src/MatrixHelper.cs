/*
 * Computes the determinant and the inverse of a square matrix by row elimination on a copy,
 * leaving the caller's array unchanged. Both methods read only GetLength(0) as the size, so the
 * caller must pass a square array. For each column, both methods pivot on the row with the largest
 * absolute entry and move it into place with SwapRows. Determinant reduces the copy to triangular
 * form and multiplies the pivots. Inverse repeats every row operation on an identity matrix, which
 * becomes the inverse as the copy becomes the identity.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Square-matrix arithmetic for MDETERM, MINVERSE and the regression functions.
    /// </summary>
    internal static class MatrixHelper
    {
        /// <summary>
        /// The determinant, by Gaussian elimination with partial pivoting.
        /// </summary>
        internal static double Determinant(double[,] m)
        {
            int n = m.GetLength(0);
            // Elimination works on a clone so the caller's matrix keeps its values.
            double[,] a = (double[,])m.Clone();
            double det = 1.0;
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < n; r++)
                {
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                    {
                        pivot = r;
                    }
                }
                // The largest entry left in the column is exactly zero, so the matrix is singular
                // and the determinant is 0; this test has no tolerance, unlike the one in Inverse.
                if (a[pivot, col] == 0)
                {
                    return 0.0;
                }
                // Each row swap flips the sign of the determinant.
                if (pivot != col)
                {
                    SwapRows(a, pivot, col);
                    det = -det;
                }
                // The determinant is the product of the pivots. For [[2,1],[4,3]], row 4 is
                // swapped up (det -1), det becomes -4, the lower row becomes 0 and 1-0.5×3 = -0.5,
                // and det ends as 2.
                det *= a[col, col];
                for (int r = col + 1; r < n; r++)
                {
                    // Entries left of col are already zero in these rows, so the inner loop starts
                    // at col.
                    double f = a[r, col] / a[col, col];
                    for (int c = col; c < n; c++)
                    {
                        a[r, c] -= f * a[col, c];
                    }
                }
            }
            return det;
        }

        /// <summary>
        /// The inverse, by Gauss-Jordan elimination; null for a singular matrix.
        /// </summary>
        internal static double[,] Inverse(double[,] m)
        {
            int n = m.GetLength(0);
            double[,] a = (double[,])m.Clone();
            double[,] inv = new double[n, n];
            // scale becomes the largest absolute entry of the whole matrix, gathered while inv is
            // set to the identity, so the singularity test is relative to the size of the entries.
            double scale = 0.0;
            for (int i = 0; i < n; i++)
            {
                inv[i, i] = 1.0;
                for (int j = 0; j < n; j++)
                {
                    scale = Math.Max(scale, Math.Abs(a[i, j]));
                }
            }
            for (int col = 0; col < n; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < n; r++)
                {
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col]))
                    {
                        pivot = r;
                    }
                }
                // A pivot no larger than 1e-13 times scale counts as zero and gives null; with
                // scale 1e6, any pivot up to 1e-7 is rejected.
                if (Math.Abs(a[pivot, col]) <= 1e-13 * Math.Max(scale, 1e-300))
                {
                    return null;
                }
                // The same swap is applied to inv, so both matrices go through identical row
                // operations.
                SwapRows(a, pivot, col);
                SwapRows(inv, pivot, col);
                double p = a[col, col];
                // Dividing the pivot row by p makes its diagonal entry 1.
                for (int c = 0; c < n; c++)
                {
                    a[col, c] /= p;
                    inv[col, c] /= p;
                }
                // Unlike Determinant, every other row is cleared, above as well as below, leaving
                // the identity in a and the inverse in inv.
                for (int r = 0; r < n; r++)
                {
                    if (r == col)
                    {
                        continue;
                    }
                    double f = a[r, col];
                    for (int c = 0; c < n; c++)
                    {
                        a[r, c] -= f * a[col, c];
                        inv[r, c] -= f * inv[col, c];
                    }
                }
            }
            return inv;
        }

        /// <summary>
        /// Exchanges two whole rows in place across every column; with equal indices it returns at
        /// once, which matters because Inverse calls it even when pivot equals col.
        /// </summary>
        private static void SwapRows(double[,] a, int r1, int r2)
        {
            if (r1 == r2)
            {
                return;
            }
            for (int c = 0; c < a.GetLength(1); c++)
            {
                double t = a[r1, c];
                a[r1, c] = a[r2, c];
                a[r2, c] = t;
            }
        }
    }
}
