/*
 * Computes FACT for one numeric argument by handing its truncated value to StatHelper.Factorial.
 * Values below 0 or above 170 give #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the factorial of a number, truncated to an integer: FACT(5) is 120.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Fact")]
    public class FactFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FACT";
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
            // 170 is the largest n whose factorial fits in a double, since 171! overflows. The
            // (int) cast truncates, so 5.9 is passed as 5.
            return CalcHelper.Number(args[0], x => x < 0 || x > 170 ? CalcError.Number : StatHelper.Factorial((int)x));
        }
    }
}
