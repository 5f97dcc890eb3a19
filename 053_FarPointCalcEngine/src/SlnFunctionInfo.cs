/*
 * Defines the SLN worksheet function, which takes exactly three numbers and returns (v[0] - v[1])
 * / v[2]. For example, 10000, 1000 and 9 give 1000. A zero third number gives #DIV/0! instead of
 * dividing.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the straight-line depreciation of an asset for one period.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Sln")]
    public class SlnFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SLN";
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
            // Any error that GetNumbers reports is returned as the cell result before the formula
            // runs.
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            return v[2] == 0 ? CalcError.DivideByZero : (v[0] - v[1]) / v[2];
        }
    }
}
