/*
 * Implements LCM over all numbers from up to 255 arguments, which may be references or left out.
 * It folds the numbers one by one into a running multiple l that starts at 1 and is combined with
 * each value through GcdFunctionInfo.Gcd.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the least common multiple of integers: LCM(4,6) is 12.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Lcm")]
    public class LcmFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "LCM";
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
                return 255;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            return true;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            CalcError error = CalcHelper.GetNumberList(args, false, out values);
            if (error != null)
            {
                return error;
            }
            double l = 1;
            foreach (double v in values)
            {
                // Fractions are truncated toward zero first, so 4.9 counts as 4; a negative value
                // gives #NUM!.
                double n = Math.Truncate(v);
                if (n < 0)
                {
                    return CalcError.Number;
                }
                // A zero gives 0 at once, and the values after it are not read or checked for
                // sign.
                if (n == 0)
                {
                    return 0.0;
                }
                // Dividing by the gcd before multiplying keeps the intermediate value small: l = 4
                // and n = 6 give 4 / 2 * 6 = 12.
                l = l / GcdFunctionInfo.Gcd(l, n) * n;
            }
            return CalcHelper.Result(l);
        }
    }
}
