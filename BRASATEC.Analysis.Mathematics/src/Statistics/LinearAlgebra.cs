/*
 * Dense matrix helpers over rectangular and jagged arrays. Multiply and Kronecker loop directly
 * over the arrays; Inverse and Determinant hand the work to Math.NET's dense matrices and LU
 * decomposition, while Cholesky is computed by hand. Each jagged overload copies its input into a
 * rectangular array with ToRectangular, runs the rectangular version and copies the result back
 * with ToJagged, so the rules of the rectangular overload apply to it.
 */
namespace BRASATEC.Analysis.Mathematics.Statistics
{
    using System;
    using MathNet.Numerics.LinearAlgebra;

    /// <summary>
    /// Matrix operations on rectangular (double[,]) and jagged (double[][]) arrays. Every method
    /// returns a new array and leaves its arguments unchanged.
    /// </summary>
    public static class LinearAlgebra
    {
        #region Multiply

        /// <summary>
        /// Matrix times vector: result[i] = sum over j of a[i, j] * v[j].
        /// </summary>
        public static double[] Multiply(double[,] a, double[] v)
        {
            int rows = a.GetLength(0);
            int columns = a.GetLength(1);
            // The vector must match the column count; a matrix with zero rows returns an empty
            // vector.
            if (columns != v.Length)
            {
                throw new ArgumentException("The matrix column count must equal the vector length.");
            }

            var result = new double[rows];
            for (int i = 0; i < rows; i++)
            {
                double sum = 0;
                for (int j = 0; j < columns; j++)
                {
                    sum += a[i, j] * v[j];
                }

                result[i] = sum;
            }

            return result;
        }

        /// <summary>
        /// Matrix times vector for a jagged matrix; every row must be as long as the vector.
        /// </summary>
        public static double[] Multiply(this double[][] a, double[] v)
        {
            var result = new double[a.Length];
            for (int i = 0; i < a.Length; i++)
            {
                var row = a[i];
                // Each row is checked on its own, so a ragged matrix throws at its first row of
                // the wrong length, after the rows before it are summed.
                if (row.Length != v.Length)
                {
                    throw new ArgumentException("The matrix column count must equal the vector length.");
                }

                double sum = 0;
                for (int j = 0; j < row.Length; j++)
                {
                    sum += row[j] * v[j];
                }

                result[i] = sum;
            }

            return result;
        }

        #endregion

        #region Inverse, Cholesky, Determinant

        /// <summary>
        /// Inverse of a square matrix; a singular matrix throws.
        /// </summary>
        public static double[,] Inverse(double[,] a)
        {
            var m = Matrix<double>.Build.DenseOfArray(a);
            CheckSquare(m);
            // A 0 x 0 matrix is returned as an empty inverse without running the LU decomposition.
            if (m.RowCount == 0)
            {
                return new double[0, 0];
            }

            var lu = m.LU();
            // Only an exactly zero or NaN determinant counts as singular; a nearly singular matrix
            // is still inverted.
            if (lu.Determinant == 0 || double.IsNaN(lu.Determinant))
            {
                throw new ArithmeticException("The matrix is singular and cannot be inverted.");
            }

            return lu.Inverse().ToArray();
        }

        public static double[][] Inverse(double[][] a)
        {
            return ToJagged(Inverse(ToRectangular(a)));
        }

        /// <summary>
        /// Lower triangular factor L of a symmetric positive definite matrix, with a = L * L'.
        /// A matrix that is not positive definite throws.
        /// </summary>
        public static double[,] Cholesky(double[,] a)
        {
            int n = a.GetLength(0);
            if (n != a.GetLength(1))
            {
                throw new ArgumentException("The matrix must be square.");
            }

            var l = new double[n, n];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j <= i; j++)
                {
                    // Only the lower triangle of a is read (j <= i), so the upper triangle is
                    // taken as its mirror. Worked example: a = [[4, 2], [2, 5]] gives l[0,0] = 2,
                    // l[1,0] = 2 / 2 = 1 and l[1,1] = sqrt(5 - 1 * 1) = 2.
                    double sum = a[i, j];
                    for (int k = 0; k < j; k++)
                    {
                        sum -= l[i, k] * l[j, k];
                    }

                    if (i == j)
                    {
                        // A non-positive or NaN pivot means a is not positive definite; stopping
                        // here also keeps every later division by l[j, j] away from zero.
                        if (sum <= 0 || double.IsNaN(sum))
                        {
                            throw new ArithmeticException("The matrix is not positive definite.");
                        }

                        l[i, i] = Math.Sqrt(sum);
                    }
                    else
                    {
                        l[i, j] = sum / l[j, j];
                    }
                }
            }

            return l;
        }

        public static double[][] Cholesky(double[][] a)
        {
            return ToJagged(Cholesky(ToRectangular(a)));
        }

        public static double Determinant(double[,] a)
        {
            var m = Matrix<double>.Build.DenseOfArray(a);
            CheckSquare(m);
            // By the empty product convention a 0 x 0 matrix has determinant 1.
            return m.RowCount == 0 ? 1 : m.Determinant();
        }

        public static double Determinant(double[][] a)
        {
            return Determinant(ToRectangular(a));
        }

        #endregion

        #region Kronecker

        /// <summary>
        /// Kronecker product: block (i, j) of the result is a[i, j] * b.
        /// </summary>
        public static double[,] Kronecker(double[,] a, double[,] b)
        {
            int ar = a.GetLength(0), ac = a.GetLength(1), br = b.GetLength(0), bc = b.GetLength(1);
            var result = new double[ar * br, ac * bc];
            for (int i = 0; i < ar; i++)
            {
                for (int j = 0; j < ac; j++)
                {
                    double aij = a[i, j];
                    for (int k = 0; k < br; k++)
                    {
                        for (int m = 0; m < bc; m++)
                        {
                            // Block (i, j) starts at row i * br and column j * bc. Example: for a
                            // 2 x 2 a and a 3 x 1 b, a[1, 0] * b[2, 0] lands at result[5, 0].
                            result[i * br + k, j * bc + m] = aij * b[k, m];
                        }
                    }
                }
            }

            return result;
        }

        public static double[][] Kronecker(double[][] a, double[][] b)
        {
            return ToJagged(Kronecker(ToRectangular(a), ToRectangular(b)));
        }

        /// <summary>
        /// Kronecker product of two vectors: a[0] * b, then a[1] * b, and so on.
        /// </summary>
        public static double[] Kronecker(double[] a, double[] b)
        {
            var result = new double[a.Length * b.Length];
            for (int i = 0; i < a.Length; i++)
            {
                for (int j = 0; j < b.Length; j++)
                {
                    // Example: with a of length 2 and b of length 3, a[1] * b[2] goes to
                    // result[5].
                    result[i * b.Length + j] = a[i] * b[j];
                }
            }

            return result;
        }

        #endregion

        private static void CheckSquare(Matrix<double> m)
        {
            // Used by Inverse and Determinant, which build a Math.NET matrix first and check its
            // shape there.
            if (m.RowCount != m.ColumnCount)
            {
                throw new ArgumentException("The matrix must be square.");
            }
        }

        private static double[,] ToRectangular(double[][] a)
        {
            int rows = a.Length;
            // The column count comes from the first row: a shorter later row throws an index
            // error, and a longer one has its extra entries dropped.
            int columns = rows == 0 ? 0 : a[0].Length;
            var result = new double[rows, columns];
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    result[i, j] = a[i][j];
                }
            }

            return result;
        }

        private static double[][] ToJagged(double[,] a)
        {
            int rows = a.GetLength(0);
            int columns = a.GetLength(1);
            var result = new double[rows][];
            for (int i = 0; i < rows; i++)
            {
                // Each row gets its own new array, so the result shares no storage with a.
                result[i] = new double[columns];
                for (int j = 0; j < columns; j++)
                {
                    result[i][j] = a[i, j];
                }
            }

            return result;
        }
    }
}
