/*
 * Works out the ZTEST spreadsheet function. It reads a series (which may be a reference), a
 * hypothesized mean and an optional sigma, and returns the one-tailed probability 1 - NormSDist of
 * the z score.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the one-tailed probability of the z-test for a hypothesized mean.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("ZTest")]
    public class ZTestFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ZTEST";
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
                return 3;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            return argument == 0;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            double x = 0;
            CalcError error = CalcHelper.GetSeries(args[0], out values) ?? CalcHelper.TryNumber(args[1], out x);
            if (error != null)
            {
                return error;
            }
            // Fewer than two values gives a divide-by-zero error, since the sample deviation
            // divides by Count - 1.
            if (values.Count < 2)
            {
                return CalcError.DivideByZero;
            }
            double sigma;
            if (CalcHelper.IsGiven(args, 2))
            {
                error = CalcHelper.TryNumber(args[2], out sigma);
                if (error != null)
                {
                    return error;
                }
            }
            else
            {
                // Without a given sigma, the sample standard deviation is used: the square root of
                // the squared deviations over Count - 1.
                sigma = Math.Sqrt(StatHelper.DevSq(values) / (values.Count - 1));
            }
            if (sigma == 0)
            {
                return CalcError.DivideByZero;
            }
            // Example: values 1, 2, 3 with x 1 give mean 2 and sigma 1, so z = 1 / (1 / sqrt 3) ≈
            // 1.732 and the result is about 0.0416.
            return 1 - StatHelper.NormSDist((StatHelper.Mean(values) - x) / (sigma / Math.Sqrt(values.Count)));
        }
    }
}
