/*
 * Finds the most frequent number among all arguments. It counts every value in a dictionary and
 * tracks the leader in one pass over the list from CalcHelper.GetNumberList. It returns #N/A when
 * no value occurs twice.
 */
using System;
using System.Collections.Generic;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the most frequent number (the first to reach the top count); #N/A when no number repeats.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Mode")]
    public class ModeFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "MODE";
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

        /// <summary>
        /// Every argument, up to 255, may be a reference or empty.
        /// </summary>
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
            Dictionary<double, int> counts = new Dictionary<double, int>();
            double mode = 0;
            // best starts at 1, so only a count of 2 or more replaces mode; the strict > keeps the
            // first value to reach each new top count.
            int best = 1;
            foreach (double v in values)
            {
                int c;
                counts.TryGetValue(v, out c);
                // TryGetValue leaves c at 0 for an unseen value, so its first sighting stores 1.
                counts[v] = ++c;
                // Tie example: for 3, 5, 5, 3, the value 5 reaches 2 first, and the later 3 only
                // ties, so the result is 5.
                if (c > best)
                {
                    best = c;
                    mode = v;
                }
            }
            // No repeated value, including an empty list, gives #N/A.
            if (best < 2)
            {
                return CalcError.NotAvailable;
            }
            return mode;
        }
    }
}
