/*
 * Implements VARP, the population variance over up to 255 arguments: CalcHelper.GetNumberList
 * gathers the numbers with the same flag VAR uses, and StatHelper.Variance computes the population
 * form.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the variance of a whole population of numbers.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("VarP")]
    public class VarPFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "VARP";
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
        /// Every argument may be a reference, and the gathering of numbers from ranges is left to
        /// GetNumberList.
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
            // false matches VAR's call and differs from VARPA's true; this flag and the Variance
            // flag are what tell the four variance functions apart.
            CalcError error = CalcHelper.GetNumberList(args, false, out values);
            if (error != null)
            {
                return error;
            }
            // false selects the population variance, where VAR passes true for the sample form.
            return StatHelper.Variance(values, false);
        }
    }
}
