/*
 * Implements SERIESSUM. It reads x, n and m, then walks the coefficients in order and adds each
 * one times x raised to n + i*m.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the sum of a power series: coefficients times x to the powers n, n+m, n+2m...
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("SeriesSum")]
    public class SeriesSumFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "SERIESSUM";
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
            double[] v = { 0, 0, 0 };
            // The three slots of v take x, n and m from the first three arguments.
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            double sum = 0;
            int i = 0;
            // i counts the coefficients read so far. Example: x=2, n=1, m=2 with coefficients
            // {1,3} gives 1*2 + 3*8 = 26.
            foreach (object c in CalcHelper.Values(args[3]))
            {
                if (c is CalcError)
                {
                    // An error among the coefficients ends the sum and is returned as it is.
                    return c;
                }
                double a;
                error = CalcHelper.TryNumber(c, out a);
                if (error != null)
                {
                    return error;
                }
                sum += a * Math.Pow(v[0], v[1] + i * v[2]);
                i++;
            }
            return CalcHelper.Result(sum);
        }
    }
}
