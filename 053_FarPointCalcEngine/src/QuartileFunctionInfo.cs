/*
 * Computes QUARTILE by mapping the quartile number q to the fraction q/4 and reusing
 * StatHelper.Percentile. Quartiles and PERCENTILE therefore interpolate the same way.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives a quartile of a set: 0 the minimum, 1 the first quartile, 2 the median, 3 the third quartile, 4 the maximum.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Quartile")]
    public class QuartileFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "QUARTILE";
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

        public override bool AcceptsReference(int argument)
        {
            return argument == 0;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            CalcError error = CalcHelper.GetSeries(args[0], out values);
            double k = 0;
            // The quartile number is read only after the set reads without error.
            if (error == null)
            {
                error = CalcHelper.TryNumber(args[1], out k);
            }
            if (error != null)
            {
                return error;
            }
            // The cast truncates toward zero, so 2.9 acts as 2 and -0.5 acts as 0, which passes
            // the check.
            int q = (int)k;
            if (values.Count == 0 || q < 0 || q > 4)
            {
                return CalcError.Number;
            }
            // Example: q of 1 calls Percentile(values, 0.25), and q of 4 calls it with 1.0.
            return StatHelper.Percentile(values, q / 4.0);
        }
    }
}
