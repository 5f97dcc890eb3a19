/*
 * Extension methods that map each element of a vector into a new array of the same length, leaving
 * the input unchanged. For example, values.Exp().Multiply(0.5) turns {0, 1} into {0.5, about
 * 1.359}.
 */
namespace BRASATEC.Analysis.Mathematics
{
    using System;

    /// <summary>
    /// Element-wise operations on vectors; each returns a new array.
    /// </summary>
    public static class MathFunctions
    {
        public static double[] Exp(this double[] values)
        {
            var result = new double[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = Math.Exp(values[i]);
            }

            return result;
        }

        public static double[] Multiply(this double[] values, double factor)
        {
            var result = new double[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = values[i] * factor;
            }

            return result;
        }
    }
}
