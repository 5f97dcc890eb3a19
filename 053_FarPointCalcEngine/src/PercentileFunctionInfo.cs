/*
 * Computes PERCENTILE by reading the set from the first argument and k from the second. It checks
 * both and leaves the interpolation to StatHelper.Percentile.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the k-th percentile (k from 0 to 1) of a set, interpolating between values.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Percentile")]
    public class PercentileFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "PERCENTILE";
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

        /// <summary>
        /// Only the set may be a range; k is a single value.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return argument == 0;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> values;
            CalcError error = CalcHelper.GetSeries(args[0], out values);
            double k = 0;
            // k is read only after the set reads without error, so an error in the set is the one
            // returned.
            if (error == null)
            {
                error = CalcHelper.TryNumber(args[1], out k);
            }
            if (error != null)
            {
                return error;
            }
            // An empty set, or k outside 0 to 1, gives #NUM!. Both ends are allowed, so k of
            // exactly 0 or 1 is valid.
            if (values.Count == 0 || k < 0 || k > 1)
            {
                return CalcError.Number;
            }
            return StatHelper.Percentile(values, k);
        }
    }
}
