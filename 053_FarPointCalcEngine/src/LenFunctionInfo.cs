/*
 * Implements LEN by converting the argument to text and returning its character count as a double.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the number of characters in a text.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Len")]
    public class LenFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "LEN";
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
            // CalcHelper.Map receives a lambda that converts a value with TryText; a conversion
            // error is returned in place of the length, and the length is boxed as a double.
            return CalcHelper.Map(args[0], v => { string s; CalcError error = CalcHelper.TryText(v, out s); return error ?? (object)((double)s.Length); });
        }
    }
}
