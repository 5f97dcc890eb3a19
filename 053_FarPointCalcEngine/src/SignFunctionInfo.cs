/*
 * Defines the SIGN worksheet function, which takes exactly one argument and hands it to
 * CalcHelper.Number with Math.Sign. The int that Math.Sign returns is cast to double, so a result
 * such as -1 comes back as a floating-point number.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives 1 for a positive number, 0 for zero and -1 for a negative number.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Sign")]
    public class SignFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SIGN";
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
            return CalcHelper.Number(args[0], x => (double)Math.Sign(x));
        }
    }
}
