/*
 * Implements XIRR: the cash-flow and date arguments are paired into two parallel lists, and at
 * least two flows are required. FinanceHelper.Solve then finds the rate at which the dated net
 * present value is zero, starting from 0.1 unless a guess is given as the third argument.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the internal rate of return of cash flows on given dates.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Xirr")]
    public class XirrFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "XIRR";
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
            // Only the values and dates arguments may be references; the guess may not.
            return argument < 2;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 2;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> flows = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<double> dates = new System.Collections.Generic.List<double>();
            // GetPairs fills flows and dates in step, so flows[i] belongs to dates[i].
            CalcError error = CalcHelper.GetPairs(args[0], args[1], flows, dates);
            if (error != null)
            {
                return error;
            }
            // Fewer than two pairs give CalcError.Number.
            if (flows.Count < 2)
            {
                return CalcError.Number;
            }
            double guess = 0.1;
            if (CalcHelper.IsGiven(args, 2))
            {
                error = CalcHelper.TryNumber(args[2], out guess);
                if (error != null)
                {
                    return error;
                }
            }
            // Solve receives the net present value as a function of r, together with the starting
            // guess. The rate it returns goes through CalcHelper.Result before being handed back.
            double rate = FinanceHelper.Solve(r =>
            {
                double npv = 0;
                for (int i = 0; i < flows.Count; i++)
                {
                    // Dates are floored, so the time of day is ignored, and dates[0] is the
                    // reference point. For example, a flow 730 days after the first date is
                    // divided by (1 + r)^2.
                    npv += flows[i] / Math.Pow(1 + r, (Math.Floor(dates[i]) - Math.Floor(dates[0])) / 365);
                }
                return npv;
            }, guess);
            return CalcHelper.Result(rate);
        }
    }
}
