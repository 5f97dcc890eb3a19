/*
 * Returns the median of the numbers gathered from all arguments. CalcHelper.GetNumberList collects
 * them, with the same flag as MAX, and StatHelper.Percentile picks the middle value.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the middle number of a set; the mean of the two middle ones when the count is even.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Median")]
    public class MedianFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MEDIAN";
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
        /// Each of up to 255 arguments may be a range reference or be left empty.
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
            // Unlike MAX and MIN, which return 0, an empty set gives #NUM! here.
            if (values.Count == 0)
            {
                return CalcError.Number;
            }
            // The median is computed as the 0.5 percentile, so all ordering and averaging happens
            // inside StatHelper.Percentile.
            return StatHelper.Percentile(values, 0.5);
        }
    }
}
