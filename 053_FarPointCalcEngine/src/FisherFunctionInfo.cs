/*
 * Computes FISHER, 0.5*ln((1+x)/(1-x)), for one numeric argument that must lie strictly between -1
 * and 1.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives the Fisher transformation of a value between -1 and 1.
    /// </summary>
    [Serializable]
    [FpCategory("Statistical")]
    [FunctionResource("Fisher")]
    public class FisherFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "FISHER";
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
            // At -1 the quotient is 0 and at 1 it divides by zero, so both ends give #NUM!.
            // FISHER(0.5) is 0.5*ln 3, about 0.5493.
            return CalcHelper.Number(args[0], x => x <= -1 || x >= 1 ? CalcError.Number : 0.5 * Math.Log((1 + x) / (1 - x)));
        }
    }
}
