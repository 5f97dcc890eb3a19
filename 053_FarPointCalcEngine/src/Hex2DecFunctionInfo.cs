/*
 * Parses hexadecimal text, trimmed of surrounding white space, through BaseConverter.TryRead in
 * base 16 and returns the value as a double. A text conversion error passes through, and an
 * unreadable string gives CalcError.Number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts a hexadecimal number (ten digits at most, two's complement for negatives) to decimal.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("Hex2Dec")]
    public class Hex2DecFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "HEX2DEC";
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
            string text;
            CalcError error = CalcHelper.TryText(args[0], out text);
            if (error != null)
            {
                return error;
            }
            long value;
            if (!BaseConverter.TryRead(text.Trim(), 16, out value))
            {
                return CalcError.Number;
            }
            // A double holds every integer up to 2^53 exactly, so ten hexadecimal digits (40 bits)
            // convert without rounding.
            return (double)value;
        }
    }
}
