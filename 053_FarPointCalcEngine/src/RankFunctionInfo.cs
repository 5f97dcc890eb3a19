/*
 * Implements the RANK worksheet function. Evaluate reads the number, then the list through
 * CalcHelper.GetSeries, then the optional order, and returns the first error it meets. The rank is
 * 1 plus the count of list values strictly greater than the number, or strictly less when order is
 * nonzero, so tied values share the lowest rank.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the rank of a number in a list: 1 for the largest, or for the smallest when order is not 0.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Rank")]
    public class RankFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "RANK";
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
            // Only argument 1, the list, may be given as a reference.
            return argument == 1;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // Argument 2, the order, may be left empty, and it then stays 0, which ranks from the
            // largest.
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            double number;
            double order = 0;
            CalcError error = CalcHelper.TryNumber(args[0], out number);
            System.Collections.Generic.List<double> values = null;
            if (error == null)
            {
                error = CalcHelper.GetSeries(args[1], out values);
            }
            if (error == null && CalcHelper.IsGiven(args, 2))
            {
                error = CalcHelper.TryNumber(args[2], out order);
            }
            if (error != null)
            {
                return error;
            }
            // The number must be in the list by exact double equality, or the result is #N/A.
            if (!values.Contains(number))
            {
                return CalcError.NotAvailable;
            }
            int rank = 1;
            foreach (double v in values)
            {
                // Example: 5 in {7,5,5,3} with order 0 has only 7 above it, so both 5s get rank 2
                // and 3 gets rank 4.
                if (order == 0 ? v > number : v < number)
                {
                    rank++;
                }
            }
            return (double)rank;
        }
    }
}
