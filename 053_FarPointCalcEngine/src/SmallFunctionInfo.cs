/*
 * Defines the SMALL worksheet function. The first argument, which may be a reference, becomes a
 * list through CalcHelper.GetSeries, and the second is read as the rank k. The list is sorted
 * ascending and the k-th element is returned. A rank outside 1 to the count gives #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the k-th smallest number of a set.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Small")]
    public class SmallFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SMALL";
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
            // Only the data argument may be a reference; the rank k may not.
            return argument == 0;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            CalcError error = CalcHelper.GetSeries(args[0], out values);
            // k is initialised because TryNumber runs only when GetSeries succeeded, and both
            // errors are checked together below.
            double k = 0;
            if (error == null)
            {
                error = CalcHelper.TryNumber(args[1], out k);
            }
            if (error != null)
            {
                return error;
            }
            // Fractional ranks round up, so a k of 2.1 selects the third smallest value.
            int i = (int)Math.Ceiling(k);
            if (i < 1 || i > values.Count)
            {
                return CalcError.Number;
            }
            // The sort happens in place on the list that GetSeries produced.
            values.Sort();
            return values[i - 1];
        }
    }
}
