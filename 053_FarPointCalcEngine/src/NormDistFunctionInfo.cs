/*
 * Evaluates the normal distribution at x for a mean and standard deviation. It standardises x and
 * then uses StatHelper's standard normal cumulative or density function, chosen by a logical
 * argument.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the normal distribution (cumulative, or its density) for a mean and standard deviation.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("NormDist")]
    public class NormDistFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NORMDIST";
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
            // v has three slots, for x, mean and deviation; the fourth argument is read separately
            // as a logical.
            double[] v = { 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            bool cumulative = false;
            error = CalcHelper.TryBool(args[3], out cumulative);
            if (error != null)
            {
                return error;
            }
            // A standard deviation of 0 or less gives #NUM!.
            if (v[2] <= 0)
            {
                return CalcError.Number;
            }
            double z = (v[0] - v[1]) / v[2];
            // z = (x-mean)/sd, so x 12, mean 10, sd 2 gives z 1; the density is divided by sd to
            // rescale it, while the cumulative value needs no rescaling.
            return cumulative ? StatHelper.NormSDist(z) : StatHelper.NormDensity(z) / v[2];
        }
    }
}
