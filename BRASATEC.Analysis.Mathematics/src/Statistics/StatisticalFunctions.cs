namespace BRASATEC.Analysis.Mathematics.Statistics
{
    using System;
    using System.Linq;
    using MathNet.Numerics.Distributions;

    /// <summary>
    /// Chi-square tests of a choice proportion across the levels of an attribute. For each level i
    /// the caller gives how often the level was shown (counts) and how often it was chosen
    /// (chosen); the pooled choice share p = sum(chosen) / sum(counts) is the null hypothesis.
    /// </summary>
    public static class StatisticalFunctions
    {
        /// <summary>
        /// Expected frequencies below this set the low-frequency flag.
        /// </summary>
        private const double MinimumExpectedFrequency = 5;

        /// <summary>
        /// Pearson chi-square of the 2 x k table (chosen / not chosen by level), with k - 1 degrees
        /// of freedom. lowExpectedFrequency is set when any expected cell is below 5.
        /// </summary>
        public static double RelationshipChiSquare(double[] counts, double[] chosen, out bool lowExpectedFrequency)
        {
            double p = PooledShare(counts, chosen);
            lowExpectedFrequency = false;
            double chiSquare = 0;
            for (int i = 0; i < counts.Length; i++)
            {
                double expected = counts[i] * p;
                double expectedNot = counts[i] * (1 - p);
                if (expected < MinimumExpectedFrequency || expectedNot < MinimumExpectedFrequency)
                {
                    lowExpectedFrequency = true;
                }

                if (counts[i] > 0)
                {
                    double diff = chosen[i] - expected;
                    chiSquare += diff * diff / (counts[i] * p * (1 - p));
                }
            }

            return chiSquare;
        }

        /// <summary>
        /// The part of the relationship chi-square that a linear trend in the level values does not
        /// explain (the relationship chi-square less the Cochran-Armitage trend chi-square), with
        /// k - 2 degrees of freedom.
        /// </summary>
        public static double NonlinearityChiSquare(double[] values, double[] counts, double[] chosen, out bool lowExpectedFrequency)
        {
            double relationship = RelationshipChiSquare(counts, chosen, out lowExpectedFrequency);
            double p = PooledShare(counts, chosen);
            double total = counts.Sum();
            double meanValue = 0;
            for (int i = 0; i < counts.Length; i++)
            {
                meanValue += counts[i] * values[i];
            }

            meanValue /= total;

            double numerator = 0;
            double denominator = 0;
            for (int i = 0; i < counts.Length; i++)
            {
                double dx = values[i] - meanValue;
                numerator += chosen[i] * dx;
                denominator += counts[i] * dx * dx;
            }

            double trend = numerator * numerator / (p * (1 - p) * denominator);
            return Math.Max(0, relationship - trend);
        }

        /// <summary>
        /// Upper tail probability of the chi-square distribution (the p-value of a chi-square
        /// statistic). Fewer than one degree of freedom gives NaN.
        /// </summary>
        public static double ChiSquaredC(double chiSquare, int degreesOfFreedom)
        {
            if (degreesOfFreedom < 1 || double.IsNaN(chiSquare))
            {
                return double.NaN;
            }

            if (chiSquare <= 0)
            {
                return 1;
            }

            return 1 - ChiSquared.CDF(degreesOfFreedom, chiSquare);
        }

        private static double PooledShare(double[] counts, double[] chosen)
        {
            return chosen.Sum() / counts.Sum();
        }
    }
}
