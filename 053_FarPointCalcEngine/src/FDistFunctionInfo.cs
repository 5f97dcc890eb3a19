/*
 * Computes FDIST as the right tail, 1 minus StatHelper.FCdf, after converting x and the two
 * degrees of freedom.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the right-tailed F probability distribution.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("FDist")]
    public class FDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FDIST";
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
            // Degrees of freedom are truncated, so 2.9 counts as 2.
            double d1 = Math.Truncate(v[1]), d2 = Math.Truncate(v[2]);
            // A negative x, or fewer than one degree of freedom on either side, is #NUM!.
            if (v[0] < 0 || d1 < 1 || d2 < 1)
            {
                return CalcError.Number;
            }
            // If FCdf gives 0.95, the result is 0.05.
            return 1 - StatHelper.FCdf(v[0], d1, d2);
        }
    }
}
