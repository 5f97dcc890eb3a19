/*
 * Computes the double factorial n*(n-2)*(n-4)... of one numeric argument. Values below -1 or above
 * 300 give #NUM!.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the double factorial of a number: FACTDOUBLE(7) is 7*5*3*1.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("FactDouble")]
    public class FactDoubleFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FACTDOUBLE";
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
            // The (int) cast truncates, so 7.9 is taken as 7 and gives 7*5*3*1 = 105. -0.5 becomes
            // 0, and 0 or -1 give 1 because the loop in FactDouble never runs.
            return CalcHelper.Number(args[0], x => x < -1 || x > 300 ? CalcError.Number : FactDouble((int)x));
        }

        private static double FactDouble(int n)
        {
            double f = 1.0;
            // Each pass multiplies by the next value of the same parity, stopping above 1. For n =
            // 6 that is 6*4*2 = 48.
            for (int i = n; i > 1; i -= 2)
            {
                f *= i;
            }
            return f;
        }
    }
}
