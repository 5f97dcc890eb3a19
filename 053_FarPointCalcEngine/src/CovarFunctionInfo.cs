/*
 * Pairs up the values of two ranges and returns the population covariance, which divides by the
 * pair count, not by count minus one.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the covariance of two sets of values, the mean of the products of their deviations.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Covar")]
    public class CovarFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COVAR";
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

        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> xs = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<double> ys = new System.Collections.Generic.List<double>();
            // GetPairs fills xs and ys with matching values or returns an error, which is passed
            // back unchanged.
            CalcError error = CalcHelper.GetPairs(args[0], args[1], xs, ys);
            if (error != null)
            {
                return error;
            }
            // No pairs would mean dividing by zero, so this case is reported as #DIV/0!.
            if (xs.Count == 0)
            {
                return CalcError.DivideByZero;
            }
            double mx = StatHelper.Mean(xs);
            double my = StatHelper.Mean(ys);
            double sum = 0;
            for (int i = 0; i < xs.Count; i++)
            {
                // Each term multiplies the deviations of a pair from their means.
                sum += (xs[i] - mx) * (ys[i] - my);
            }
            // Dividing by n gives the population value. For xs 1,2,3 and ys 2,4,6 the products sum
            // to 2+0+2 = 4, and 4/3 ≈ 1.333.
            return sum / xs.Count;
        }
    }
}
