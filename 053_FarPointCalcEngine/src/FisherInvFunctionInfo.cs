/*
 * Computes FISHERINV as (e^(2y)-1)/(e^(2y)+1), which is tanh y, undoing FISHER.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the inverse of the Fisher transformation.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("FisherInv")]
    public class FisherInvFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FISHERINV";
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
                return 1;
            }
        }

        public override object Evaluate(object[] args)
        {
            // Any number is accepted without a range check. FISHERINV(0) is 0, and
            // FISHERINV(0.5493) is about 0.5.
            return CalcHelper.Number(args[0], y => (Math.Exp(2 * y) - 1) / (Math.Exp(2 * y) + 1));
        }
    }
}
