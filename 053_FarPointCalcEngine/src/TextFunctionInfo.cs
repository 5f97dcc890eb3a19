/*
 * Works out TEXT: it reads the format text once and returns its error if there is one.
 * CalcHelper.Map then runs the lambda on the first argument's value. Numbers and numeric text go
 * to NumberFormatter.Format, while other text and logical values come back as their own text.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Formats a number as text with a number format such as "0.00", "#,##0", "0%" or "yyyy-mm-dd".
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Text")]
    public class TextFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TEXT";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 2;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 2;
            }
        }

        public override object Evaluate(object[] args)
        {
            string format;
            // The format is read before Map, so a bad format fails the whole call and not each
            // value.
            CalcError error = CalcHelper.TryText(args[1], out format);
            if (error != null)
            {
                return error;
            }
            return CalcHelper.Map(args[0], v =>
            {
                if (v is CalcError)
                {
                    return v;
                }
                double d = 0;
                // && binds tighter than ||, so this is true for text that fails to parse as a
                // number, or for a bool. Text such as "12.5" sets d and goes on to be formatted.
                if (v is string && !CalcConvert.TryParseNumber((string)v, ref d) || v is bool)
                {
                    return CalcConvert.ToString(v);
                }
                // For numbers this fills d. For numeric text d already holds the parsed value.
                CalcConvert.TryConvert(v, ref d);
                return NumberFormatter.Format(d, format);
            });
        }
    }
}
