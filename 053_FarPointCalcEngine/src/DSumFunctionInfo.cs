/*
 * Adds the numbers in the field of the chosen records, collected through DatabaseHelper.Numbers.
 * Values that are not numbers are skipped, and any error that Numbers returns is passed through
 * unchanged.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Adds the numbers of a field in the database records that meet the criteria.
    /// </summary>
    [Serializable]
    [FpCategory("Database")]
    [FunctionResource("DSum")]
    public class DSumFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DSUM";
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
            // With no numbers among the chosen records, the sum stays 0 and no error is raised.
            double sum = 0;
            foreach (double v in values)
            {
                sum += v;
            }
            return sum;
        }
    }
}
