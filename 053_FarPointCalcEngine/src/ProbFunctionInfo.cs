/*
 * Computes PROB by pairing each value with its probability through CalcHelper.GetPairs and reading
 * the lower and the optional upper limit. One pass then checks each probability, totals them all
 * and sums those whose value lies between the limits, ends included. The total must equal 1 within
 * 1e-9.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the probability that values lie between two limits, from values and their probabilities.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Prob")]
    public class ProbFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "PROB";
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
                return 4;
            }
        }

        /// <summary>
        /// The value and probability sets may be ranges; the limits are single values.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return argument < 2;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 3;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> xs = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<double> ps = new System.Collections.Generic.List<double>();
            CalcError error = CalcHelper.GetPairs(args[0], args[1], xs, ps);
            double low = 0;
            if (error == null)
            {
                error = CalcHelper.TryNumber(args[2], out low);
            }
            // With no upper limit the interval shrinks to the single point low, so only values
            // equal to low are counted.
            double high = low;
            if (error == null && CalcHelper.IsGiven(args, 3))
            {
                error = CalcHelper.TryNumber(args[3], out high);
            }
            if (error != null)
            {
                return error;
            }
            double total = 0, sum = 0;
            for (int i = 0; i < xs.Count; i++)
            {
                // A probability outside 0 to 1 returns #NUM! at once, before the total is checked.
                if (ps[i] < 0 || ps[i] > 1)
                {
                    return CalcError.Number;
                }
                total += ps[i];
                if (xs[i] >= low && xs[i] <= high)
                {
                    sum += ps[i];
                }
            }
            // The tolerance absorbs floating-point error in sums such as 0.1 + 0.2 + 0.7, and an
            // empty set totals 0 and fails here. Example: values {1,2,3} with probabilities
            // {0.2,0.3,0.5} and limits 2 to 3 give a total of 1 and a sum of 0.8.
            if (Math.Abs(total - 1) > 1e-9)
            {
                return CalcError.Number;
            }
            return sum;
        }
    }
}
