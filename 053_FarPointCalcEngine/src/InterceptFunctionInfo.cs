/*
 * Evaluates INTERCEPT. Matching known y and x values are collected into paired lists, and the
 * least-squares fit shared with SLOPE is run on them. Only the intercept of that fit is returned,
 * and any error from the pairing or the fit is returned instead.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives where the least-squares line through the known points crosses the y-axis.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Intercept")]
    public class InterceptFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "INTERCEPT";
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
            // Both arguments may be references, so ranges reach GetPairs intact.
            return true;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> xs = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<double> ys = new System.Collections.Generic.List<double>();
            // The argument order is swapped: args[1] supplies the x values and args[0] the y
            // values, matching INTERCEPT(known_y's, known_x's).
            CalcError error = CalcHelper.GetPairs(args[1], args[0], xs, ys);
            if (error != null)
            {
                return error;
            }
            double slope, intercept, sxx, syy, sxy;
            // Slope and the sums are computed but not used here. For example, the points (1,3) and
            // (2,5) give slope 2 and intercept 1.
            error = SlopeFunctionInfo.Fit(xs, ys, out slope, out intercept, out sxx, out syy, out sxy);
            if (error != null)
            {
                return error;
            }
            return intercept;
        }
    }
}
