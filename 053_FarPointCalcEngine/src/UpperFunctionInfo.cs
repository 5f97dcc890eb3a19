/*
 * Registers UPPER, which takes exactly one argument and hands it to CalcHelper.Map with a
 * converter that turns a value into text and upper-cases it.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts text to uppercase.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Upper")]
    public class UpperFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "UPPER";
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
            // A CalcError from TryText is returned unchanged. Otherwise the text is upper-cased
            // with the current culture's casing rules, so the same input can give different
            // results under different cultures, as with the Turkish dotted i.
            return CalcHelper.Map(args[0], v => { string s; CalcError error = CalcHelper.TryText(v, out s); return error ?? (object)(s.ToUpper(System.Globalization.CultureInfo.CurrentCulture)); });
        }
    }
}
