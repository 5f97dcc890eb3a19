/*
 * Returns the smallest number found in all arguments. CalcHelper.GetNumberList collects them with
 * its flag set to false, as MAX does, where MINA passes true. If that step reports an error, the
 * error is the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the smallest number; 0 when there is none.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Min")]
    public class MinFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MIN";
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
        /// Up to 255 arguments, any of which may be a reference or left empty.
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
            // An empty list returns 0, since LINQ Min throws when there are no elements.
            if (values.Count == 0)
            {
                return 0.0;
            }
            return values.Min();
        }
    }
}
