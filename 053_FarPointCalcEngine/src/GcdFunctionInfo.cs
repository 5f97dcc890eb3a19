/*
 * Computes GCD over up to 255 arguments, each of which may be a reference or left empty. The
 * numbers are gathered into one list, and any negative one rejects the call with #NUM. The rest
 * are truncated and folded pairwise through the Euclidean Gcd helper.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the greatest common divisor of integers: GCD(12,18) is 6.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Gcd")]
    public class GcdFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "GCD";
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
            // Every argument may be a reference.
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
            // Starting from 0 works because Gcd(0, x) is x, which also means an empty list returns
            // 0.
            double g = 0;
            foreach (double v in values)
            {
                if (v < 0)
                {
                    return CalcError.Number;
                }
                // Fractions are dropped first, so 12.7 counts as 12.
                g = Gcd(g, Math.Truncate(v));
            }
            return g;
        }

        /// <summary>
        /// Euclid's remainder loop: Gcd(12, 18) steps through (18,12), (12,6) and (6,0), then
        /// returns 6.
        /// </summary>
        internal static double Gcd(double a, double b)
        {
            while (b != 0)
            {
                double t = a % b;
                a = b;
                b = t;
            }
            return a;
        }
    }
}
