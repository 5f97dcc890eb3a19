/*
 * Returns the field value of the single record the criteria choose, taking the values from
 * DatabaseHelper.Select with the field required. The value is returned as it stands, whether text,
 * a number or an error.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the value of a field of the one database record that meets the criteria; #VALUE! when none does, #NUM! when several do.
    /// </summary>
    [Serializable]
    [FpCategory("Database")]
    [FunctionResource("DGet")]
    public class DGetFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DGET";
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
            // The field may be left out syntactically, but because Select is called with
            // fieldRequired true, a missing field gives #VALUE!.
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<object> values = new System.Collections.Generic.List<object>();
            CalcError error = DatabaseHelper.Select(args, true, values);
            if (error != null)
            {
                return error;
            }
            if (values.Count == 0)
            {
                // No matching record gives #VALUE!.
                return CalcError.Value;
            }
            if (values.Count > 1)
            {
                // Two or more matches give #NUM!, even when they hold the same value.
                return CalcError.Number;
            }
            return values[0];
        }
    }
}
