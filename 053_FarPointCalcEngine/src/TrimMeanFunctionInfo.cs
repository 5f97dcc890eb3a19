/*
 * Works out TRIMMEAN: it reads the numbers of the first argument and the fraction to drop. The
 * values are sorted and an equal whole count is cut from each end, and the mean of what remains is
 * returned.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the mean of a set without a fraction of its values, taken equally from the top and the bottom.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("TrimMean")]
    public class TrimMeanFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TRIMMEAN";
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
            // Only the data argument may be a reference. The fraction must be a plain value.
            return argument == 0;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            CalcError error = CalcHelper.GetSeries(args[0], out values);
            double k = 0;
            // The fraction is read only if the data had no error, so the data's error wins.
            if (error == null)
            {
                error = CalcHelper.TryNumber(args[1], out k);
            }
            if (error != null)
            {
                return error;
            }
            // The fraction must lie in [0, 1). An empty set gives #NUM!.
            if (values.Count == 0 || k < 0 || k >= 1)
            {
                return CalcError.Number;
            }
            // Example: 10 values with k = 0.25 gives floor(1.25) = 1, so one value goes from each
            // end and the mean is of 8. Because k < 1, at least one value always remains.
            int trim = (int)Math.Floor(values.Count * k / 2);
            // This sorts the list that GetSeries returned, in place.
            values.Sort();
            double sum = 0;
            for (int i = trim; i < values.Count - trim; i++)
            {
                sum += values[i];
            }
            return sum / (values.Count - 2 * trim);
        }
    }
}
