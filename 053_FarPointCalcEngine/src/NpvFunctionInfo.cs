/*
 * Provides the NPV worksheet function. The first argument is read as the discount rate. Every
 * later argument, which may be a reference or missing, is flattened into a list of cash flows by
 * CalcHelper.CollectNumbers. Each flow is then discounted by one more period than the flow before
 * it, and the results are summed.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the net present value of cash flows at the ends of equal periods, discounted at a rate.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Npv")]
    public class NpvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NPV";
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
                return 255;
            }
        }

        /// <summary>
        /// The rate (argument 0) must be a single value. The cash-flow arguments from index 1 on
        /// may be references to ranges.
        /// </summary>
        public override bool AcceptsReference(int argument)
        {
            return argument > 0;
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 0;
        }

        public override object Evaluate(object[] args)
        {
            double rate;
            CalcError error = CalcHelper.TryNumber(args[0], out rate);
            if (error != null)
            {
                return error;
            }
            System.Collections.Generic.List<double> flows = new System.Collections.Generic.List<double>();
            // Collects numbers from args[1] up to the last argument, in argument order. That order
            // sets which period each flow is discounted over.
            error = CalcHelper.CollectNumbers(args, 1, args.Length, flows, false);
            if (error != null)
            {
                return error;
            }
            // A rate of -1 makes 1 + rate zero, so every discount factor would be a power of zero.
            // The divide-by-zero error is returned instead.
            if (rate == -1)
            {
                return CalcError.DivideByZero;
            }
            double npv = 0;
            for (int i = 0; i < flows.Count; i++)
            {
                // The first flow is discounted for one full period, i + 1 = 1. For rate 0.1 and
                // flows 100 and 110, the sum is 100/1.1 + 110/1.21 = 90.91 + 90.91 = 181.82.
                npv += flows[i] / Math.Pow(1 + rate, i + 1);
            }
            return CalcHelper.Result(npv);
        }
    }
}
