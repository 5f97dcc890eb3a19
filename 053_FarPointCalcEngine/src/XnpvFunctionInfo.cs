/*
 * Implements XNPV: reads a rate and pairs the values and dates arguments into parallel lists. Each
 * flow is discounted by (1 + rate) raised to its whole-day distance from the first date over 365,
 * and the results are summed.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the net present value of cash flows on given dates.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Xnpv")]
    public class XnpvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "XNPV";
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
                return 3;
            }
        }

        public override bool AcceptsReference(int argument)
        {
            // The rate must be a plain value, while values and dates may be references.
            return argument > 0;
        }

        public override object Evaluate(object[] args)
        {
            double rate;
            // The rate is read first, so an error in it is returned before the pairs are gathered.
            CalcError rateError = CalcHelper.TryNumber(args[0], out rate);
            if (rateError != null)
            {
                return rateError;
            }

            System.Collections.Generic.List<double> flows = new System.Collections.Generic.List<double>();
            System.Collections.Generic.List<double> dates = new System.Collections.Generic.List<double>();
            CalcError error = CalcHelper.GetPairs(args[1], args[2], flows, dates);
            if (error != null)
            {
                return error;
            }
            // Fewer than two pairs give CalcError.Number.
            if (flows.Count < 2)
            {
                return CalcError.Number;
            }
            double npv = 0;
            for (int i = 0; i < flows.Count; i++)
            {
                // The first date anchors the discounting, so any earlier date gives
                // CalcError.Number. The check runs inside the sum and ends evaluation as soon as
                // such a date is reached.
                if (dates[i] < dates[0])
                {
                    return CalcError.Number;
                }
                // Dates are floored, which ignores time of day. Example: at rate 0.1, -1000 on the
                // first date and 1100 on a date 365 days later sum to -1000 + 1100 / 1.1 = 0.
                npv += flows[i] / Math.Pow(1 + rate, (Math.Floor(dates[i]) - Math.Floor(dates[0])) / 365);
            }
            return CalcHelper.Result(npv);
        }
    }
}
