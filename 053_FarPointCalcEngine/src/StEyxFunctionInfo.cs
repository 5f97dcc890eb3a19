/*
 * Defines the STEYX worksheet function. It pairs the two arguments as SLOPE does, with the y
 * values first and the x values second, and runs SlopeFunctionInfo.Fit on them. From Fit's sums it
 * computes the standard error of the regression, sqrt(residual sum of squares / (n - 2)).
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the standard error of the y values predicted by the least-squares line.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("StEyx")]
    public class StEyxFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "STEYX";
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
            CalcError error = CalcHelper.GetPairs(args[1], args[0], xs, ys);
            if (error != null)
            {
                return error;
            }
            // With fewer than three pairs, n - 2 would be zero or negative.
            if (xs.Count < 3)
            {
                return CalcError.DivideByZero;
            }
            double slope, intercept, sxx, syy, sxy;
            error = SlopeFunctionInfo.Fit(xs, ys, out slope, out intercept, out sxx, out syy, out sxy);
            if (error != null)
            {
                return error;
            }
            // syy - sxy² / sxx is the residual sum of squares about the fitted line. For x = 1, 2,
            // 3 and y = 2, 4, 5: 4.667 - 9 / 2 = 0.1667, and divided by 1 that gives sqrt ≈ 0.408.
            return Math.Sqrt((syy - sxy * sxy / sxx) / (xs.Count - 2));
        }
    }
}
