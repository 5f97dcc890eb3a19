/*
 * Converts an effective annual rate to the nominal rate for n compoundings per year by taking the
 * n-th root of one plus the rate.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the nominal annual interest rate from an effective rate and the compoundings per year.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Nominal")]
    public class NominalFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NOMINAL";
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
            double[] v = { 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // The period count is truncated; an effective rate of 0 or less or fewer than one
            // period gives #NUM!.
            double n = Math.Truncate(v[1]);
            if (v[0] <= 0 || n < 1)
            {
                return CalcError.Number;
            }
            // The result is n((1+eff)^(1/n)-1); 0.1025 with 2 periods gives 2(1.05-1) = 0.1.
            return n * (Math.Pow(1 + v[0], 1 / n) - 1);
        }
    }
}
