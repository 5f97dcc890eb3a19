/*
 * Computes EXP by converting the argument to a number and applying Math.Exp, so EXP(0) is 1 and
 * EXP(1) is e. Inputs above about 709.78 overflow to positive infinity in Math.Exp.
 */
using System;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// Gives e raised to the power of a number.
    /// </summary>
    [Serializable]
    [FpCategory("Mathematical")]
    [FunctionResource("Exp")]
    public class ExpFunctionInfo : FunctionInfo
    {
        public override string Name
        {
            get
            {
                return "EXP";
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
            return CalcHelper.Number(args[0], x => Math.Exp(x));
        }
    }
}
