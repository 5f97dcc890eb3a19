/*
 * Counts the chosen records whose field cell is not empty, using DatabaseHelper.Select directly so
 * that text, logical and error values are counted as well as numbers. Select is told the field is
 * optional, so the field argument may be left out.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Counts the cells that are not empty in a field of the database records that meet the criteria.
    /// </summary>
    [Serializable]
    [FpCategory("Database")]
    [FunctionResource("DCountA")]
    public class DCountAFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DCOUNTA";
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
            // With the field left out, Select adds true for each chosen record, so the result
            // becomes the number of matching records.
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
                // Select returns empty field cells as null; every other value is counted.
                if (v != null)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
