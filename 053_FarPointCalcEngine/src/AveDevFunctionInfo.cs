/*
 * Implements AVEDEV: collects the numeric arguments and returns the average distance of each one
 * from their common mean.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the mean of the absolute deviations of numbers from their mean.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("AveDev")]
    public class AveDevFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "AVEDEV";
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
            // false selects the same number-only collection that AVERAGE uses, not the
            // text-and-logical counting of AVERAGEA.
            CalcError error = CalcHelper.GetNumberList(args, false, out values);
            if (error != null)
            {
                return error;
            }
            // With no numbers the result is CalcError.Number, whereas AVERAGE gives
            // CalcError.DivideByZero.
            if (values.Count == 0)
            {
                return CalcError.Number;
            }
            // Works in two passes: the mean first, then the mean absolute distance from it.
            // Example: 1, 2 and 6 have mean 3 and deviations 2, 1 and 3, giving 2.
            double mean = StatHelper.Mean(values);
            double sum = 0;
            foreach (double v in values)
            {
                sum += Math.Abs(v - mean);
            }
            return sum / values.Count;
        }
    }
}
