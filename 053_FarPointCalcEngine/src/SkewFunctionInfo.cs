/*
 * Defines the SKEW worksheet function, which accepts 1 to 255 arguments, references and missing
 * arguments included. It gathers them into one list of numbers and returns the sample skewness,
 * built from StatHelper.Mean and the sample standard deviation taken from StatHelper.DevSq.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the skewness of a set of numbers, the asymmetry around its mean.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Skew")]
    public class SkewFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SKEW";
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

        public override bool AcceptsMissingArgument(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            CalcError error = CalcHelper.GetNumberList(args, false, out values);
            if (error != null)
            {
                return error;
            }
            int n = values.Count;
            // Three values are the fewest that keep both (n - 1) and (n - 2) in the final factor
            // non-zero, so anything less gives #DIV/0!.
            if (n < 3)
            {
                return CalcError.DivideByZero;
            }
            double mean = StatHelper.Mean(values);
            // Sample standard deviation: the sum of squared deviations divided by n - 1.
            double s = Math.Sqrt(StatHelper.DevSq(values) / (n - 1));
            // When every value is equal, s is 0 and the division below could not be done.
            if (s == 0)
            {
                return CalcError.DivideByZero;
            }
            double sum = 0;
            foreach (double v in values)
            {
                sum += Math.Pow((v - mean) / s, 3);
            }
            // Worked example for 1, 2, 6: the mean is 3, DevSq is 14 and s = sqrt(7) ≈ 2.6458. The
            // cubed z-scores sum to about 0.9719, and 3 / (2 * 1) * 0.9719 ≈ 1.458.
            return n / ((n - 1.0) * (n - 2)) * sum;
        }
    }
}
