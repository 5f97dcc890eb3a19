namespace BRASATEC.Analysis.Mathematics
{
    /// <summary>
    /// Operations on vectors of choice probabilities.
    /// </summary>
    public static class AnalysisFunctions
    {
        /// <summary>
        /// The values divided by their sum, so that they add up to 1; a new array.
        /// </summary>
        public static double[] Normalize(this double[] values)
        {
            double sum = 0;
            foreach (double value in values)
            {
                sum += value;
            }

            var result = new double[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                result[i] = values[i] / sum;
            }

            return result;
        }

        /// <summary>
        /// The index of the largest value (the first of equal largest ones): the alternative a
        /// respondent chooses under the first-choice rule.
        /// </summary>
        public static int FirstChoice(this double[] values)
        {
            int best = 0;
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > values[best])
                {
                    best = i;
                }
            }

            return best;
        }
    }
}
