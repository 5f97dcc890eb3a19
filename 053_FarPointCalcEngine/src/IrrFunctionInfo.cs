/*
 * Evaluates IRR. The cash flows are read as a series and an optional starting guess is read.
 * FinanceHelper.Solve is then asked for the rate at which the net present value of the flows, one
 * period apart, comes to zero.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the internal rate of return of cash flows at equal periods.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Irr")]
    public class IrrFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IRR";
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

        public override bool AcceptsReference(int argument)
        {
            // The cash flows may be passed as a range reference; the guess may not.
            return argument == 0;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // The guess, the second argument, may be omitted.
            return argument == 1;
        }

        public override object Evaluate(object[] args)
        {
            System.Collections.Generic.List<double> flows;
            CalcError error = CalcHelper.GetSeries(args[0], out flows);
            if (error != null)
            {
                return error;
            }
            // This value is used when no guess is given.
            double guess = 0.1;
            if (CalcHelper.IsGiven(args, 1))
            {
                error = CalcHelper.TryNumber(args[1], out guess);
                if (error != null)
                {
                    return error;
                }
            }
            // Solve receives the NPV as a function of the rate, starting from guess. How it
            // searches is left to FinanceHelper.
            double rate = FinanceHelper.Solve(r =>
            {
                double npv = 0;
                for (int i = 0; i < flows.Count; i++)
                {
                    // Flow i is discounted by (1+r)^i, so the first flow is not discounted. For
                    // example, flows −100 and 110 at r = 0.1 give −100 + 100 = 0.
                    npv += flows[i] / Math.Pow(1 + r, i);
                }
                return npv;
            }, guess);
            // The solved rate goes through CalcHelper.Result before it is returned.
            return CalcHelper.Result(rate);
        }
    }
}
