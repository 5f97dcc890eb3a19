/*
 * Computes PERCENTRANK. It reads the set and the value, sorts the set and finds where the value
 * falls in it. That position becomes a fraction, truncated rather than rounded to the requested
 * number of digits. Errors from reading the arguments are returned before any range check.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the rank of a value in a set as a fraction from 0 to 1, cut to a number of digits (3 when left out).
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("PercentRank")]
    public class PercentRankFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "PERCENTRANK";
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

        /// <summary>
        /// Only the first argument, the set, may be a cell range; the value and the digit count are
        /// single values.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return argument == 0;
        }

        /// <summary>
        /// Only the digits argument may be left empty, in which case significance keeps its
        /// starting value of 3.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            double x = 0;
            double significance = 3;
            // The ?? chain reads x only when the set was read without error, so the first error
            // found is the one returned.
            CalcError error = CalcHelper.GetSeries(args[0], out values) ?? CalcHelper.TryNumber(args[1], out x);
            if (error == null && CalcHelper.IsGiven(args, 2))
            {
                error = CalcHelper.TryNumber(args[2], out significance);
            }
            if (error != null)
            {
                return error;
            }
            if (values.Count == 0 || significance < 1)
            {
                return CalcError.Number;
            }
            values.Sort();
            // This check needs the list sorted first. A value below the smallest entry or above
            // the largest has no rank and gives #N/A.
            if (x < values[0] || x > values[values.Count - 1])
            {
                return CalcError.NotAvailable;
            }
            // After the check above, x must equal the single entry. Here the division by Count - 1
            // below would be by zero, so 1 is returned instead.
            if (values.Count == 1)
            {
                return 1.0;
            }
            double rank = 0;
            // An exact match gives its index, and with duplicates the lowest one. Otherwise the
            // rank is interpolated between neighbours. Example: set {1,2,4} and x 3 stop at i=1
            // with rank 1 + (3-2)/(4-2) = 1.5, so p is 1.5/2 = 0.75.
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i] == x)
                {
                    rank = i;
                    break;
                }
                if (i + 1 < values.Count && values[i] < x && x < values[i + 1])
                {
                    rank = i + (x - values[i]) / (values[i + 1] - values[i]);
                    break;
                }
            }
            double p = rank / (values.Count - 1);
            // The (int) cast drops any fraction of the digit count, so 2.9 acts as 2. Floor then
            // cuts: 0.6667 at 3 digits gives 666/1000 = 0.666.
            double scale = Math.Pow(10, (int)significance);
            return Math.Floor(p * scale) / scale;
        }
    }
}
