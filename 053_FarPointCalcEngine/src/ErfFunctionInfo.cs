/*
 * Computes ERF from one limit or two. Each argument is converted to a number through CalcHelper,
 * and the function values come from StatHelper.Erf.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the error function integrated from 0 to the lower limit, or between the two limits.
    /// </summary>
    [Serializable]
    [FpCategory("Engineering")]
    [FunctionResource("Erf")]
    public class ErfFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "ERF";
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
                return 2;
            }
        }

        /// <summary>
        /// Only the upper limit, argument 1, may be left empty.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            if (CalcHelper.IsGiven(args, 1))
            {
                // Two limits give Erf(upper) minus Erf(lower). Swapping them flips the sign, and a
                // lower limit of 0 matches the one-argument form.
                return CalcHelper.Number2(args[0], args[1], (a, b) => StatHelper.Erf(b) - StatHelper.Erf(a));
            }
            return CalcHelper.Number(args[0], x => StatHelper.Erf(x));
        }
    }
}
