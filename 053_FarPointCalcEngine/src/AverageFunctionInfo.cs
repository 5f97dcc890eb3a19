/*
 * Implements AVERAGE: gathers numbers through CalcHelper.GetNumberList with counting off, then
 * returns their mean through StatHelper.Mean.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the arithmetic mean of numbers; in ranges only numbers count.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Average")]
    public class AverageFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "AVERAGE";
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
            // false makes GetNumberList keep only numbers from ranges, unlike the true passed by
            // AVERAGEA.
            CalcError error = CalcHelper.GetNumberList(args, false, out values);
            if (error != null)
            {
                return error;
            }
            // With no numbers the mean is undefined, so CalcError.DivideByZero is returned.
            if (values.Count == 0)
            {
                return CalcError.DivideByZero;
            }
            return StatHelper.Mean(values);
        }
    }
}
