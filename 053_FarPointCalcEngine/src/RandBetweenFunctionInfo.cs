/*
 * Computes RANDBETWEEN by rounding both bounds inward to integers and checking them. A double from
 * the generator shared with RandFunctionInfo is then scaled to the count of integers between the
 * bounds.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives a random integer between two numbers, both included; new at each recalculation.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("RandBetween")]
    public class RandBetweenFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "RANDBETWEEN";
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

        public override bool IsVolatile()
        {
            return true;
        }

        public override object Evaluate(object[] args)
        {
            double[] v = { 0, 0 };
            CalcError error = CalcHelper.GetNumbers(args, v);
            if (error != null)
            {
                return error;
            }
            // The bounds are rounded inward, so 1.2 to 3.8 becomes 2 to 3. When no integer lies
            // between them, as with 1.2 to 1.8, low exceeds high and #NUM! results.
            double low = Math.Ceiling(v[0]);
            double high = Math.Floor(v[1]);
            if (low > high)
            {
                return CalcError.Number;
            }
            // The lock serializes use of the shared Random instance, which is not safe for
            // concurrent calls.
            lock (RandFunctionInfo.random)
            {
                // NextDouble is below 1, so for bounds 2 to 3 the value lies in [2, 4) and Floor
                // gives 2 or 3.
                return Math.Floor(low + RandFunctionInfo.random.NextDouble() * (high - low + 1));
            }
        }
    }
}
