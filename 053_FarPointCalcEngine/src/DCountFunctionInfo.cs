/*
 * Counts for DCOUNT: DatabaseHelper.Select gathers the field's values from the records the
 * criteria choose, with the field not required, and the loop counts those that qualify.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Counts the cells holding numbers in a field of the database records that meet the criteria (the records themselves when the field is left out).
    /// </summary>
    [Serializable]
    [FpCategory("Database")]
    [FunctionResource("DCount")]
    public class DCountFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DCOUNT";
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
        /// Only the field argument, index 1, may be left empty, as in DCOUNT(A1:C9,,E1:E2).
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<object> values = new System.Collections.Generic.List<object>();
            CalcError error = DatabaseHelper.Select(args, false, values);
            if (error != null)
            {
                return error;
            }
            double count = 0;
            foreach (object v in values)
            {
                // With no field given, Select adds true for each chosen record, so the bool test
                // counts every chosen record; with a field given, only values CalcConvert.IsNumber
                // accepts are counted.
                if (CalcConvert.IsNumber(v) || v is bool && !CalcHelper.IsGiven(args, 1))
                {
                    count++;
                }
            }
            // The count is returned as a double, the type formula numbers take.
            return count;
        }
    }
}
