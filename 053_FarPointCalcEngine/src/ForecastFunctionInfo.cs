/*
 * Implements FORECAST. It reads x as a number, collects the paired known values, fits a
 * least-squares line with SlopeFunctionInfo.Fit, and evaluates that line at x.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Predicts the y value at x from the least-squares line through the known points.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Forecast")]
    public class ForecastFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FORECAST";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            // Only the known y's (position 1) and known x's (position 2) arrive as references. x
            // is passed as its value.
            return argument > 0;
        }

        public override object Evaluate(object[] args)
        {
            double x;
            CalcError xError = CalcHelper.TryNumber(args[0], out x);
            if (xError != null)
            {
                return xError;
            }

            System.Collections.Generic.List<double> xs = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<double> ys = new System.Collections.Generic.List<double>();
            // The order swaps the formula's arguments: args[2] fills xs and args[1] fills ys.
            CalcError error = CalcHelper.GetPairs(args[2], args[1], xs, ys);
            if (error != null)
            {
                return error;
            }
            double slope, intercept, sxx, syy, sxy;
            // Any error from Fit becomes the result. Only slope and intercept are used, and the
            // sums Fit also returns are discarded.
            error = SlopeFunctionInfo.Fit(xs, ys, out slope, out intercept, out sxx, out syy, out sxy);
            if (error != null)
            {
                return error;
            }
            // With slope 2 and intercept 1, x = 3 gives 1 + 2*3 = 7.
            return intercept + slope * x;
        }
    }
}
