/*
 * Computes the harmonic mean, the count divided by the sum of reciprocals, of the numbers
 * CalcHelper.GetNumberList gathers from references and literal arguments. A gathering error, an
 * empty list or any value of zero or less returns an error, so the final division never sees a
 * zero sum.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the harmonic mean of positive numbers.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("HarMean")]
    public class HarMeanFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "HARMEAN";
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
            if (values.Count == 0)
            {
                return CalcError.Number;
            }
            double sum = 0;
            foreach (double v in values)
            {
                // Zero would divide by zero in the reciprocal, and negative values are outside the
                // mean's domain.
                if (v <= 0)
                {
                    return CalcError.Number;
                }
                sum += 1 / v;
            }
            // For 1 and 4 the reciprocals sum to 1.25, and 2 / 1.25 gives 1.6.
            return values.Count / sum;
        }
    }
}
