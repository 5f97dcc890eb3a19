/*
 * Solves the annuity equation for the number of periods from rate, payment, present value, future
 * value and type. A zero rate takes the linear form, and any other rate uses the log form.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the number of periods of an investment of equal payments at a fixed rate.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("NPer")]
    public class NPerFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "NPER";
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
                return 5;
            }
        }

        /// <summary>
        /// Arguments from index 2 (pv) on may be left empty; v starts as all zeros.
        /// </summary>
        public override bool AcceptsMissingArgument(int argument)
        {
            return argument > 1;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // Any non-zero type is treated as 1.
            double rate = v[0], pmt = v[1], pv = v[2], fv = v[3], type = v[4] != 0 ? 1 : 0;
            if (rate == 0)
            {
                // With a zero rate the count is -(pv+fv)/pmt, so pv 1000 and pmt -100 give 10; a
                // zero payment as well gives #NUM!.
                return pmt == 0 ? CalcError.Number : -(pv + fv) / pmt;
            }
            double a = pmt * (1 + rate * type) / rate;
            // Here n = ln((a-fv)/(a+pv))/ln(1+rate). With rate 0.1, pmt -110, pv 100, fv 0 and
            // type 0, a is -1100 and the ratio is 1.1, giving 1 period.
            return CalcHelper.Result(Math.Log((a - fv) / (a + pv)) / Math.Log(1 + rate));
        }
    }
}
