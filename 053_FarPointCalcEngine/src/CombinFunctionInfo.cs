using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the number of ways to choose a number of items from a set, order not counting: COMBIN(4,2) is 6.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Combin")]
    public class CombinFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "COMBIN";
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

        public override object Evaluate(object[] args)
        {
            return CalcHelper.Number2(args[0], args[1], (n, k) => { n = Math.Truncate(n); k = Math.Truncate(k); return n < 0 || k < 0 || k > n ? CalcError.Number : StatHelper.Combin(n, k); });
        }
    }
}
