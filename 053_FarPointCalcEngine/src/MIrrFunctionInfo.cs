/*
 * Implements MIRR. The first argument, the only one accepted as a reference, supplies the cash
 * flows in order, and the next two numbers are the finance rate v[0] and the reinvestment rate
 * v[1]. Receipts are compounded forward to the last period and the other flows discounted back to
 * period 0. The rate linking the two sums over n - 1 periods is returned.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the modified internal rate of return of cash flows, with a finance rate for payments and a reinvestment rate for receipts.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("MIrr")]
    public class MIrrFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MIRR";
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

        public override bool AcceptsReference(int argument)
        {
            return argument == 0;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> flows;
            CalcError error = CalcHelper.GetSeries(args[0], out flows);
            if (error != null)
            {
                return error;
            }
            double[] v = { 0, 0 };
            error = CalcHelper.GetNumbers(new object[] { args[1], args[2] }, v);
            if (error != null)
            {
                return error;
            }
            int n = flows.Count;
            double positive = 0, negative = 0;
            for (int i = 0; i < n; i++)
            {
                // Zero flows fall into the else branch, but they add nothing to either sum.
                if (flows[i] > 0)
                {
                    positive += flows[i] * Math.Pow(1 + v[1], n - 1 - i);
                }
                else
                {
                    negative += flows[i] / Math.Pow(1 + v[0], i);
                }
            }
            // Both sums must be non-zero and there must be at least two flows, because the ratio
            // and the exponent 1/(n - 1) need them; otherwise #DIV/0! is returned.
            if (positive == 0 || negative == 0 || n < 2)
            {
                return CalcError.DivideByZero;
            }
            // For flows {-100, 121} with both rates 0.1, positive is 121 and negative is -100, so
            // the result is (121 / 100)^(1/1) - 1 = 0.21.
            return CalcHelper.Result(Math.Pow(-positive / negative, 1.0 / (n - 1)) - 1);
        }
    }
}
