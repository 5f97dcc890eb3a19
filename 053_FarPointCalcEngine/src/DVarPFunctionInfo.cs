/*
 * Computes the population variance of the numbers in the field of the chosen records. The values
 * come from DatabaseHelper.Numbers, and StatHelper.Variance is called with the sample flag
 * cleared; any error from Numbers is returned first.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the population variance of a field in the database records that meet the criteria.
    /// </summary>
    [Serializable]
    [FpCategory("Database")]
    [FunctionResource("DVarP")]
    public class DVarPFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DVARP";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Argument index 1 is the field; Numbers still requires it, so leaving it out gives
            // #VALUE!.
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values = new System.Collections.Generic.List<double>();
            CalcError error = DatabaseHelper.Numbers(args, values);
            if (error != null)
            {
                return error;
            }
            // false selects the population form; DVAR passes true for the sample form.
            return StatHelper.Variance(values, false);
        }
    }
}
