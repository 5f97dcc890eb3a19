/*
 * Parses the text of the first argument as a base-10 number, reads an optional digit count and
 * writes the value in base 16 through BaseConverter; each failure along the way returns #NUM! or
 * the error from reading an argument.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts a decimal number to hexadecimal, padded with zeros to a number of places when given.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("Dec2Hex")]
    public class Dec2HexFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DEC2HEX";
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
                return 2;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            string text;
            // The number is read as text so that BaseConverter can parse it; leading and trailing
            // spaces are trimmed before parsing.
            CalcError error = CalcHelper.TryText(args[0], out text);
            if (error != null)
            {
                return error;
            }
            long value;
            // Text that cannot be read as a base-10 number gives #NUM! rather than #VALUE!.
            if (!BaseConverter.TryRead(text.Trim(), 10, out value))
            {
                return CalcError.Number;
            }
            // A places value of 0 is what TryWrite receives when no width is given.
            int places = 0;
            if (CalcHelper.IsGiven(args, 1))
            {
                double p;
                error = CalcHelper.TryNumber(args[1], out p);
                if (error != null)
                {
                    return error;
                }
                // The cast truncates, so 2.5 means 2 places; widths outside 1 to 10 give #NUM!.
                places = (int)p;
                if (places < 1 || places > 10)
                {
                    return CalcError.Number;
                }
            }
            string result;
            // Writing in base 16 with the requested width; when TryWrite fails, whatever the
            // reason, the result is #NUM!.
            if (!BaseConverter.TryWrite(value, 16, places, out result))
            {
                return CalcError.Number;
            }
            return result;
        }
    }
}
