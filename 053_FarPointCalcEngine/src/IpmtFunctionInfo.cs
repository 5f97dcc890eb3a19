/*
 * Evaluates IPMT. Up to six numbers are read in order: rate, period, number of periods, present
 * value, future value and payment type. The period is checked against the loan length, then the
 * interest share comes from FinanceHelper.Ipmt.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the interest part of the payment of a period of a loan.
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Ipmt")]
    public class IpmtFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "IPMT";
            }
        }

        public override int MinArgs
        {
            get
            {
                return 4;
            }
        }

        public override int MaxArgs
        {
            get
            {
                return 6;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            // The fifth and sixth arguments, future value and type, may be omitted.
            return argument > 3;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0, 0, 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // The period must lie from 1 to nper. For example, period 0 or period 13 of 12 gives
            // #NUM!.
            if (v[1] < 1 || v[1] > v[2])
            {
                return CalcError.Number;
            }
            // Any non-zero type is turned into 1, so 2 counts the same as 1. The raw Ipmt value
            // goes through CalcHelper.Result before it is returned.
            return CalcHelper.Result(FinanceHelper.Ipmt(v[0], v[1], v[2], v[3], v[4], v[5] != 0 ? 1 : 0));
        }
    }
}
