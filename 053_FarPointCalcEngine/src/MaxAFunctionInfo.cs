/*
 * Returns the largest value found in all arguments. CalcHelper.GetNumberList gathers the values
 * with its flag set to true, where MAX passes false. Any error it reports is returned in place of
 * a result.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the largest value, text in ranges counting as 0 and logical values as 1 or 0.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("MaxA")]
    public class MaxAFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MAXA";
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
        /// Any of up to 255 arguments may be a reference or left empty.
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
            CalcError error = CalcHelper.GetNumberList(args, true, out values);
            if (error != null)
            {
                return error;
            }
            // With nothing collected the result is 0, not an error; LINQ Max would throw on an
            // empty list.
            if (values.Count == 0)
            {
                return 0.0;
            }
            return values.Max();
        }
    }
}
