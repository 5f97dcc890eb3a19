/*
 * Evaluates BIN2DEC: the argument is read as text, trimmed and parsed in base 2 by
 * BaseConverter.TryRead; text it refuses gives #NUM!, and the value comes back as a double.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts a binary number (ten digits at most, two's complement for negatives) to decimal.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("Bin2Dec")]
    public class Bin2DecFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "BIN2DEC";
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
            // A number argument becomes text first, so the number 1010 reads as binary; an array
            // gives only its top-left value, and an error comes back as itself.
            CalcError error = CalcHelper.TryText(args[0], out text);
            if (error != null)
            {
                return error;
            }
            long value;
            if (!BaseConverter.TryRead(text.Trim(), 2, out value))
            {
                return CalcError.Number;
            }
            return (double)value;
        }
    }
}
