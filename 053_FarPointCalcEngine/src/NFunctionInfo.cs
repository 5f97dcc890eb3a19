/*
 * Converts one value, possibly a reference, to a number. Numbers pass through, TRUE gives 1,
 * errors are passed on, and anything else becomes 0.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives a number as itself, a date as its serial number, TRUE as 1 and anything else as 0.
    /// </summary>
    [Serializable]
    [FpCategory("Information")]
    [FunctionResource("N")]
    public class NFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "N";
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
                return 1;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            // CalcHelper.Scalar reduces a reference argument to a single value before the type
            // checks.
            object v = CalcHelper.Scalar(args[0]);
            if (v is CalcError)
            {
                return v;
            }
            // Logical values are tested before the number check, so TRUE gives 1 and FALSE gives
            // 0.
            if (v is bool)
            {
                return (bool)v ? 1.0 : 0.0;
            }
            // Anything CalcConvert.IsNumber rejects, such as text, gives 0.
            return CalcConvert.IsNumber(v) ? (object)CalcConvert.ToDouble(v) : 0.0;
        }
    }
}
