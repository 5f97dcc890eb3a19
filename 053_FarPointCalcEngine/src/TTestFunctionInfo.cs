/*
 * Works out TTEST in two stages. It first checks the tail count and the test type, then reads the
 * two data sets and computes a t statistic and its degrees of freedom. Type 1 works on paired
 * differences, type 2 on a pooled variance and type 3 on separate variances with an approximated
 * df. Every path ends in the same upper-tail probability from StatHelper.TCdf, doubled for two
 * tails.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the probability of Student's t-test: type 1 paired, 2 equal variances, 3 unequal variances.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("TTest")]
    public class TTestFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "TTEST";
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

        public override bool AcceptsReference(int argument)
        {
            // Only the two data arguments may be references. The tail count and the type must be
            // plain values.
            return argument < 2;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0 };
            // Tails and type are read before any data, so a bad option gives its error before the
            // arrays are looked at.
            CalcError error = CalcHelper.GetNumbers(new object[] { args[2], args[3] }, v);
            if (error != null)
            {
                return error;
            }
            int tails = (int)v[0];
            int type = (int)v[1];
            if (tails != 1 && tails != 2 || type < 1 || type > 3)
            {
                return CalcError.Number;
            }
            double t, df;
            if (type == 1)
            {
                System.Collections.Generic.List<double> xs = new System.Collections.Generic.List<double>();
                System.Collections.Generic.List<double> ys = new System.Collections.Generic.List<double>();
                // GetPairs fills xs and ys in step, so xs[i] and ys[i] belong to the same pair.
                error = CalcHelper.GetPairs(args[0], args[1], xs, ys);
                if (error != null)
                {
                    return error;
                }
                System.Collections.Generic.List<double> d = new System.Collections.Generic.List<double>();
                for (int i = 0; i < xs.Count; i++)
                {
                    d.Add(xs[i] - ys[i]);
                }
                // The sample variance divides by n - 1, so fewer than two pairs would divide by
                // zero.
                if (d.Count < 2)
                {
                    return CalcError.DivideByZero;
                }
                double sd = Math.Sqrt(StatHelper.DevSq(d) / (d.Count - 1));
                if (sd == 0)
                {
                    return CalcError.DivideByZero;
                }
                // Example: differences {1, 3} have mean 2, DevSq 2 and sd sqrt(2/1), so the
                // standard error is 1, t = 2 and df = 1.
                t = StatHelper.Mean(d) / (sd / Math.Sqrt(d.Count));
                df = d.Count - 1;
            }
            else
            {
                // b gets a value here because the second GetSeries runs only when the first one
                // returns null.
                System.Collections.Generic.List<double> a, b = null;
                error = CalcHelper.GetSeries(args[0], out a) ?? CalcHelper.GetSeries(args[1], out b);
                if (error != null)
                {
                    return error;
                }
                // Each sample needs two or more values because its variance divides by Count - 1.
                if (a.Count < 2 || b.Count < 2)
                {
                    return CalcError.DivideByZero;
                }
                double va = StatHelper.DevSq(a) / (a.Count - 1);
                double vb = StatHelper.DevSq(b) / (b.Count - 1);
                if (type == 2)
                {
                    df = a.Count + b.Count - 2;
                    // This is the pooled variance, weighted by each sample's n - 1. df here is the
                    // combined degrees of freedom.
                    double pooled = ((a.Count - 1) * va + (b.Count - 1) * vb) / df;
                    t = (StatHelper.Mean(a) - StatHelper.Mean(b)) / Math.Sqrt(pooled * (1.0 / a.Count + 1.0 / b.Count));
                }
                else
                {
                    double sa = va / a.Count, sb = vb / b.Count;
                    t = (StatHelper.Mean(a) - StatHelper.Mean(b)) / Math.Sqrt(sa + sb);
                    // This is the Welch–Satterthwaite degrees of freedom, usually not a whole
                    // number.
                    df = (sa + sb) * (sa + sb) / (sa * sa / (a.Count - 1) + sb * sb / (b.Count - 1));
                }
            }
            // Two-sample types reach here with zero spread when every value is equal: 0/0 gives
            // NaN and a nonzero mean difference gives infinity.
            if (double.IsNaN(t) || double.IsInfinity(t))
            {
                return CalcError.DivideByZero;
            }
            // Abs makes the result the same whichever data set is given first.
            double upper = 1 - StatHelper.TCdf(Math.Abs(t), df);
            return tails == 1 ? upper : 2 * upper;
        }
    }
}
