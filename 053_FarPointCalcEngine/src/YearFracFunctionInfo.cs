/*
 * Implements YEARFRAC: the two date arguments are converted, an optional day-count basis is read
 * through DateHelper.TryBasis, and DateHelper.YearFraction computes the fraction from them.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the fraction of a year between two dates on a day-count basis.
    /// </summary>
    [Serializable]
    [FpCategory("DateandTime")]
    [FunctionResource("YearFrac")]
    public class YearFracFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "YEARFRAC";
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

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            // end is pre-set because the ?? chain may skip the call that assigns it, and C#
            // requires it to be definitely assigned.
            DateTime start, end = DateTime.MinValue;
            // basis needs a value before the chain for the same reason; TryBasis supplies the
            // value actually used.
            int basis = 0;
            // Evaluation stops at the first argument that fails to convert.
            CalcError error = DateHelper.TryDate(args[0], out start) ?? DateHelper.TryDate(args[1], out end) ?? DateHelper.TryBasis(args, 2, out basis);
            if (error != null)
            {
                return error;
            }
            return DateHelper.YearFraction(start, end, basis);
        }
    }
}
