/*
 * Collects numbers from up to 255 arguments, references and missing arguments included, and
 * returns StatHelper.DevSq of the list, or #NUM! when no numbers are found.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the sum of the squared deviations of numbers from their mean.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("DevSq")]
    public class DevSqFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DEVSQ";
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
            // Every argument may be a reference, so ranges reach GetNumberList.
            return true;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            // The first error met becomes the result.
            CalcError error = CalcHelper.GetNumberList(args, false, out values);
            if (error != null)
            {
                return error;
            }
            if (values.Count == 0)
            {
                // With no numbers there is no mean, so the result is #NUM! rather than 0.
                return CalcError.Number;
            }
            // For 1, 2 and 3 the mean is 2, giving 1 + 0 + 1 = 2.
            return StatHelper.DevSq(values);
        }
    }
}
