namespace BRASATEC.Extensions.Core
{
    using System;

    /// <summary>
    /// Helpers for matrices held as jagged (T[][]) or rectangular (T[,]) arrays.
    /// </summary>
    public static class MatrixExtensions
    {
        /// <summary>
        /// Allocates a jagged matrix of rows x columns; every row is its own array.
        /// </summary>
        public static T[][] AllocateMatrix<T>(int rows, int columns)
        {
            var matrix = new T[rows][];
            for (int i = 0; i < rows; i++)
            {
                matrix[i] = new T[columns];
            }

            return matrix;
        }

        /// <summary>
        /// Allocates a square jagged matrix.
        /// </summary>
        public static T[][] AllocateMatrix<T>(int size)
        {
            return AllocateMatrix<T>(size, size);
        }

        /// <summary>
        /// Returns a new matrix holding the columns of left followed by those of right. Both must
        /// have the same row count.
        /// </summary>
        public static T[][] ConcatColumns<T>(T[][] left, T[][] right)
        {
            if (left.Length != right.Length)
            {
                throw new ArgumentException("The matrices must have the same number of rows.");
            }

            var result = new T[left.Length][];
            for (int i = 0; i < left.Length; i++)
            {
                result[i] = new T[left[i].Length + right[i].Length];
                Array.Copy(left[i], 0, result[i], 0, left[i].Length);
                Array.Copy(right[i], 0, result[i], left[i].Length, right[i].Length);
            }

            return result;
        }

        /// <summary>
        /// Returns a new matrix holding the columns of the matrix followed by the given column (one
        /// value per row).
        /// </summary>
        public static T[][] ConcatColumn<T>(this T[][] matrix, T[] column)
        {
            if (matrix.Length != column.Length)
            {
                throw new ArgumentException("The column must have one value per row of the matrix.");
            }

            var result = new T[matrix.Length][];
            for (int i = 0; i < matrix.Length; i++)
            {
                result[i] = new T[matrix[i].Length + 1];
                Array.Copy(matrix[i], result[i], matrix[i].Length);
                result[i][matrix[i].Length] = column[i];
            }

            return result;
        }

        /// <summary>
        /// Returns a new matrix holding the rows of the matrix followed by those of below.
        /// </summary>
        public static T[][] ConcatRows<T>(this T[][] matrix, T[][] below)
        {
            var result = new T[matrix.Length + below.Length][];
            Array.Copy(matrix, result, matrix.Length);
            Array.Copy(below, 0, result, matrix.Length, below.Length);
            return result;
        }

        /// <summary>
        /// A copy of the matrix whose rows are new arrays.
        /// </summary>
        public static T[][] Copy<T>(this T[][] matrix)
        {
            var copy = new T[matrix.Length][];
            for (int i = 0; i < matrix.Length; i++)
            {
                copy[i] = (T[])matrix[i].Clone();
            }

            return copy;
        }

        public static int RowCount<T>(this T[][] matrix)
        {
            return matrix.Length;
        }

        /// <summary>
        /// The length of the first row; 0 for a matrix without rows.
        /// </summary>
        public static int ColumnCount<T>(this T[][] matrix)
        {
            return matrix.Length == 0 ? 0 : matrix[0].Length;
        }

        public static int RowCount<T>(this T[,] matrix)
        {
            return matrix.GetLength(0);
        }

        public static int ColumnCount<T>(this T[,] matrix)
        {
            return matrix.GetLength(1);
        }

        /// <summary>
        /// Sets every element to its default (zero for numbers).
        /// </summary>
        public static void InitializeZero<T>(this T[] array)
        {
            Array.Clear(array, 0, array.Length);
        }

        public static void InitializeZero<T>(this T[,] matrix)
        {
            Array.Clear(matrix, 0, matrix.Length);
        }

        public static void InitializeZero<T>(this T[][] matrix)
        {
            foreach (var row in matrix)
            {
                Array.Clear(row, 0, row.Length);
            }
        }
    }
}
