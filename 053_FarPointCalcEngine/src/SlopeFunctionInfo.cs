/*
 * Defines the SLOPE worksheet function, which takes two arguments. CalcHelper.GetPairs turns them
 * into matched x and y lists, and the shared least-squares routine Fit then computes the slope.
 * Fit is internal and static so that STEYX can reuse the same sums. Both functions depend on its
 * rule that an empty set, or a set whose x values are all equal, gives #DIV/0!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the slope of the least-squares line through the known points.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Slope")]
    public class SlopeFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SLOPE";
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
            // The second argument is passed first, so the x values come from args[1] and the y
            // values from args[0].
            CalcError error = CalcHelper.GetPairs(args[1], args[0], xs, ys);
            if (error != null)
            {
                return error;
            }
            // Only the slope is returned here; the intercept and the sums are filled because Fit
            // computes them all for every caller.
            double slope, intercept, sxx, syy, sxy;
            error = SlopeFunctionInfo.Fit(xs, ys, out slope, out intercept, out sxx, out syy, out sxy);
            if (error != null)
            {
                return error;
            }
            return slope;
        }

        /// <summary>
        /// The least-squares line through the pairs: slope, intercept and the sums it is made of.
        /// Fewer than two distinct x values give #DIV/0!.
        /// </summary>
        internal static CalcError Fit(System.Collections.Generic.List<double> xs, System.Collections.Generic.List<double> ys, out double slope, out double intercept, out double sxx, out double syy, out double sxy)
        {
            // Every out parameter is zeroed first, so that each early return leaves them all
            // assigned as C# requires.
            slope = intercept = sxx = syy = sxy = 0;
            int n = xs.Count;
            // Without this check, an empty set would make the means 0/0.
            if (n == 0)
            {
                return CalcError.DivideByZero;
            }
            double mx = StatHelper.Mean(xs);
            double my = StatHelper.Mean(ys);
            for (int i = 0; i < n; i++)
            {
                sxx += (xs[i] - mx) * (xs[i] - mx);
                syy += (ys[i] - my) * (ys[i] - my);
                sxy += (xs[i] - mx) * (ys[i] - my);
            }
            // A zero sxx means all x values are the same, which gives a vertical line with no
            // finite slope.
            if (sxx == 0)
            {
                return CalcError.DivideByZero;
            }
            // Worked example for x = 1, 2, 3 and y = 2, 4, 5: mx = 2, my ≈ 3.667, sxx = 2 and sxy
            // = 3. That gives slope 1.5 and intercept ≈ 0.667.
            slope = sxy / sxx;
            intercept = my - slope * mx;
            return null;
        }
    }
}
