/*
 * Evaluates SUM by collecting numbers from all arguments through CalcHelper.GetNumberList and
 * adding them. Any error that call reports is returned instead of a sum.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Adds numbers; in ranges only numbers count, and an error in them is the result.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Sum")]
    public class SumFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SUM";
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

        /// <summary>
        /// Any argument may be a reference, and any argument may be left out.
        /// </summary>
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
            // If no numbers are collected, the result is 0.
            double sum = 0.0;
            foreach (double v in values)
            {
                sum += v;
            }
            // The sum is returned as a plain double, without the CalcHelper.Result step that SUMSQ
            // applies.
            return sum;
        }
    }
}
