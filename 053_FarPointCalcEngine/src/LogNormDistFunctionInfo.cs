/*
 * Implements LOGNORMDIST by reading three numbers by position, standardizing the logarithm of the
 * first, and passing it to StatHelper.NormSDist.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the cumulative lognormal distribution of x, whose logarithm is normal with a mean and standard deviation.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("LogNormDist")]
    public class LogNormDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "LOGNORMDIST";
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
            // x must be positive for its logarithm to exist, and the standard deviation must be
            // positive because it is divided by.
            if (v[0] <= 0 || v[2] <= 0)
            {
                return CalcError.Number;
            }
            // ln x is standardized as (ln x - v[1]) / v[2]; for example, x = 1 with mean 0 gives z
            // = 0 and a result of 0.5.
            return StatHelper.NormSDist((Math.Log(v[0]) - v[1]) / v[2]);
        }
    }
}
