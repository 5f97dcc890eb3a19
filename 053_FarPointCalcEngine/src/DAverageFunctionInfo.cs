/*
 * Averages the numbers that DatabaseHelper.Numbers collects from the field of the records the
 * criteria choose. Any error that Numbers returns, whether from the arguments or from a chosen
 * field cell, is passed through unchanged. Values that CalcConvert.IsNumber rejects are left out
 * of the mean.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the mean of the numbers of a field in the database records that meet the criteria.
    /// </summary>
    [Serializable]
    [FpCategory("Database")]
    [FunctionResource("DAverage")]
    public class DAverageFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DAVERAGE";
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

        /// <summary>
        /// Argument index 1 is the field; leaving it out still ends in #VALUE!, because Numbers
        /// asks Select to require the field.
        /// </summary>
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
                // No numbers among the chosen records gives #DIV/0! rather than 0.
                return CalcError.DivideByZero;
            }
            return StatHelper.Mean(values);
        }
    }
}
