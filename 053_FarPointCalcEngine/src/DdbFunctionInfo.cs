/*
 * Validates the inputs and applies the declining rate factor / life to the remaining value once
 * per period, returning the amount for the last period walked.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the double-declining balance depreciation of an asset for a period (factor 2 when left out).
    /// </summary>
    [Serializable]
    [FpCategory("Financial")]
    [FunctionResource("Ddb")]
    public class DdbFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "DDB";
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
                return 5;
            }
        }

        public override bool AcceptsMissingArgument(int argument)
        {
            return argument == 4;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0, 0, 0, 2 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            double cost = v[0], salvage = v[1], life = v[2], period = v[3], factor = v[4];
            if (cost < 0 || salvage < 0 || life <= 0 || period <= 0 || period > life || factor <= 0)
            {
                return CalcError.Number;
            }
            double value = cost;
            double depreciation = 0;
            // The loop runs Ceiling(period) times, so a fractional period of 2.5 returns the
            // amount for period 3.
            for (int p = 1; p <= (int)Math.Ceiling(period); p++)
            {
                // The amount never takes the value below salvage and is never negative: cost 1000,
                // salvage 100, life 5 and factor 2 give 400, 240, 144 and 86.4, then 29.6 instead
                // of 51.84.
                depreciation = Math.Max(0, Math.Min(value * factor / life, value - salvage));
                value -= depreciation;
            }
            return depreciation;
        }
    }
}
