/*
 * Returns the smallest number in the field of the chosen records, collected through
 * DatabaseHelper.Numbers, which returns any error it meets before a minimum is taken. The field
 * cannot really be omitted, because Numbers requires it.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the smallest number of a field in the database records that meet the criteria.
    /// </summary>
    [Serializable]
    [FpCategory("Database")]
    [FunctionResource("DMin")]
    public class DMinFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DMIN";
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
            if (values.Count == 0)
            {
                // No numbers among the chosen records gives 0, not an error.
                return 0.0;
            }
            // Seeding with the first value rather than 0 lets an all-positive list return its real
            // minimum, such as 3 for {3, 8}.
            double min = values[0];
            foreach (double v in values)
            {
                min = Math.Min(min, v);
            }
            return min;
        }
    }
}
