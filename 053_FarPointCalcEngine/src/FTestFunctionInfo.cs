/*
 * Computes FTEST from two series. Each argument becomes a list of numbers, and each list's sample
 * variance is found. The ratio of the two variances is then scored against the F distribution with
 * n-1 degrees of freedom for each set.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the two-tailed probability that the variances of two sets do not differ significantly.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("FTest")]
    public class FTestFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FTEST";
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
        /// Both arguments may be references, so ranges reach GetSeries.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            // b starts as null so it is definitely assigned when the ?? skips the second
            // GetSeries.
            System.Collections.Generic.List<double> a, b = null;
            CalcError error = CalcHelper.GetSeries(args[0], out a) ?? CalcHelper.GetSeries(args[1], out b);
            if (error != null)
            {
                return error;
            }
            // Sample variance divides by count minus 1, so each set needs at least two values.
            if (a.Count < 2 || b.Count < 2)
            {
                return CalcError.DivideByZero;
            }
            // The sum of squared deviations divided by n-1.
            double va = StatHelper.DevSq(a) / (a.Count - 1);
            double vb = StatHelper.DevSq(b) / (b.Count - 1);
            // A zero variance on either side would make the ratio zero or undefined, so it is
            // reported as #DIV/0!.
            if (va == 0 || vb == 0)
            {
                return CalcError.DivideByZero;
            }
            double f = va / vb;
            double p = StatHelper.FCdf(f, a.Count - 1, b.Count - 1);
            // Two-tailed result: a left-tail p of 0.97 gives 2 × 0.03 = 0.06.
            return 2 * Math.Min(p, 1 - p);
        }
    }
}
