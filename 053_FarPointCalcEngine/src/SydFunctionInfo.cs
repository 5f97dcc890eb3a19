/*
 * Evaluates SYD from cost, salvage, life and period, in that order, read as numbers by
 * CalcHelper.GetNumbers, whose error is returned as it is.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the sum-of-years' digits depreciation of an asset for a period.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Syd")]
    public class SydFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SYD";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 4;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 4;
            }
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Life and period must be positive, and period may not come after life, or the result
            // is #NUM!.
            if (v[2] <= 0 || v[3] <= 0 || v[3] > v[2])
            {
                return CalcError.Number;
            }
            // For cost 1000, salvage 100, life 3 and period 1: 900 * 3 * 2 / 12 = 450.
            return (v[0] - v[1]) * (v[2] - v[3] + 1) * 2 / (v[2] * (v[2] + 1));
        }
    }
}
