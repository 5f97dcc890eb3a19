/*
 * Defines the STANDARDIZE worksheet function, which takes exactly three numbers and returns (v[0]
 * - v[1]) / v[2]. For example, 10, 4 and 2 give 3. The numbers come from CalcHelper.GetNumbers,
 * whose error, if any, is returned first.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the normalized value (x - mean) / standard_dev.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Standardize")]
    public class StandardizeFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "STANDARDIZE";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 3;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 3;
            }
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // A zero or negative deviation gives #NUM!, so zero is never used as a divisor.
            if (v[2] <= 0)
            {
                return CalcError.Number;
            }
            return (v[0] - v[1]) / v[2];
        }
    }
}
