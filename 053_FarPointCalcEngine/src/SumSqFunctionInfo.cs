/*
 * Evaluates SUMSQ by collecting numbers from all arguments with CalcHelper.GetNumberList, squaring
 * each one and adding the squares. An error from that call is returned instead.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the sum of the squares of numbers.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("SumSq")]
    public class SumSqFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SUMSQ";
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

        /// <summary>
        /// Any argument may be left out, and any argument may be a reference.
        /// </summary>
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
            double sum = 0.0;
            foreach (double v in values)
            {
                // For the numbers 3 and -4 this gives 9 + 16 = 25.
                sum += v * v;
            }
            // Unlike SUM, the total passes through CalcHelper.Result before it is returned.
            return CalcHelper.Result(sum);
        }
    }
}
