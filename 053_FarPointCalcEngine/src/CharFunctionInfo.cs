/*
 * Implements CHAR. A number from 1 to 255 is cast first to int, which drops any fraction, then to
 * char, and the character is returned as a one-character string. Anything outside that range gives
 * a Value error, so CHAR(65.9) gives "A" and CHAR(0) is an error.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the character with a code from 1 to 255.
    /// </summary>
    [Serializable]
    [FpCategory("Text")]
    [FunctionResource("Char")]
    public class CharFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "CHAR";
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
            return CalcHelper.Number(args[0], x => x < 1 || x > 255 ? CalcError.Value : ((char)(int)x).ToString());
        }
    }
}
