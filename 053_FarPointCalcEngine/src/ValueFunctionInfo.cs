/*
 * Implements VALUE, which takes one argument and, through CalcHelper.Map, turns each value it is
 * given into a number or an error.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts a text that reads as a number, date or time to that number.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Value")]
    public class ValueFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "VALUE";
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

        public override object Evaluate(object[] args)
        {
            return CalcHelper.Map(args[0], v =>
            {
                // Errors pass through unchanged, so an error already in the argument is the one
                // reported.
                if (v is CalcError)
                {
                    return v;
                }
                double d = 0;
                if (v is string)
                {
                    // Text is parsed by CalcConvert.TryParseNumber, and text it cannot read gives
                    // CalcError.Value rather than 0.
                    return CalcConvert.TryParseNumber((string)v, ref d) ? d : CalcError.Value;
                }
                // Logical values are refused instead of being read as 1 or 0, so VALUE(TRUE) gives
                // CalcError.Value.
                if (v is bool)
                {
                    return CalcError.Value;
                }
                // Any other type, such as a number already, is handed to CalcConvert.TryConvert,
                // and a failed conversion also gives CalcError.Value.
                return CalcConvert.TryConvert(v, ref d) ? d : CalcError.Value;
            });
        }
    }
}
