/*
 * Implements LOWER by converting the argument to text and lowercasing it.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Converts text to lowercase.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Lower")]
    public class LowerFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "LOWER";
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
            // CalcHelper.Map receives a lambda that lowercases with the current culture's casing
            // rules, so the result can depend on the thread culture; a conversion error is
            // returned in place of the text.
            return CalcHelper.Map(args[0], v => { string s; CalcError error = CalcHelper.TryText(v, out s); return error ?? (object)(s.ToLower(System.Globalization.CultureInfo.CurrentCulture)); });
        }
    }
}
